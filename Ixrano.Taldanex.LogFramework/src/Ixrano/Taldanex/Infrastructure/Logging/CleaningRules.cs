namespace Ixrano.Taldanex.Infrastructure.Logging
{
	/// <summary>
	///     Limits for cleaning up old logs below a root log path
	/// </summary>
	public struct CleaningRules
	{
		public int maxLimitLogAge;
		public long maxLimitLogSize;
		public string rootLogPath;
	}
}
