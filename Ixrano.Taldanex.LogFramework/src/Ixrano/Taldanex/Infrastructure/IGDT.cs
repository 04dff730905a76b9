namespace Ixrano.Taldanex.Infrastructure
{
	/// <summary>
	///     An attribute value of a configuration node (IPLC); ToString gives its text
	/// </summary>
	public interface IGDT
	{
		long? ToLong();
		double? ToDouble();
		bool? ToBool();

		/// <summary>
		///     The data types of values; callers name it IGDT.DataType
		/// </summary>
		public enum DataType
		{
			NoData,
			Bool,
			Int,
			Float,
			String,
			Combined
		}
	}
}
