using System.Collections.Generic;
using System.Linq;
using Ixrano.Taldanex.Infrastructure;

namespace Ixrano.Taldanex.ResourceFramework
{
    /// <summary>
    /// Serves the top-level nodes of one configuration by type, and by type and Name.
    /// </summary>
    internal class PlcBuilder : IPLCBuilder
    {
        private readonly List<IPLC> _nodes;

        internal PlcBuilder(List<IPLC> nodes)
        {
            _nodes = nodes;
        }

        public IPLC GetPlc(string type, string name)
        {
            return _nodes.FirstOrDefault(n => n.Type == type && n.GetAttribute("Name")?.ToString() == name);
        }

        public List<IPLC> GetPlcs(string type)
        {
            return _nodes.Where(n => n.Type == type).ToList();
        }
    }
}
