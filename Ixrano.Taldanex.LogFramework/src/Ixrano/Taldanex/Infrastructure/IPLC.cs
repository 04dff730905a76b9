using System.Collections.Generic;

namespace Ixrano.Taldanex.Infrastructure
{
	/// <summary>
	///     A configuration node: a type, named attributes (an attribute name may repeat) and child nodes
	/// </summary>
	public interface IPLC
	{
		string Type { get; }
		List<IPLC> Children { get; }
		List<IGDT> Attributes { get; }
		IGDT GetAttribute(string name);
		List<IGDT> GetAttributes(string name);
		bool HasAttribute(string name);
	}
}
