namespace Ralsavia.Model.Schematics
{
	/// <summary>
	/// Bridge connector interface.
	/// </summary>
	public interface IBridgeConnector : IConnector
	{
		/// <summary>
		/// Gets the opposite connector.
		/// </summary>
		/// <value>
		/// The opposite connector.
		/// </value>
		IConnector OppositeConnector { get; }
	}
}
