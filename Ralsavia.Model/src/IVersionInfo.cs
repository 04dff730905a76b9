namespace Ralsavia.Model
{
	public interface IVersionInfo : System.IEquatable<IVersionInfo>, System.IComparable<IVersionInfo>, System.Runtime.Serialization.ISerializable
	{
		/// <summary>
		/// Gets the this version information product identifier.
		/// </summary>
		/// <value>
		/// The product identifier.
		/// </value>
		string ProductId { get; }

		/// <summary>
		/// Gets the version.
		/// </summary>
		/// <value>
		/// The version.
		/// </value>
		System.Version Version { get; }

		/// <summary>
		/// Gets this version informations support status.
		/// </summary>
		VersionStatus Status { get; }
	}
}
