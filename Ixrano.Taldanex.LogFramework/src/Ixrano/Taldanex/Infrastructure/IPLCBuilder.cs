using System.Collections.Generic;

namespace Ixrano.Taldanex.Infrastructure
{
	/// <summary>
	///     Serves the configuration nodes of one configuration
	/// </summary>
	public interface IPLCBuilder
	{
		IPLC GetPlc(string type, string name);
		List<IPLC> GetPlcs(string type);
	}
}
