using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Ixrano.Taldanex.Infrastructure;
using ResourceFramework;

namespace Ixrano.Taldanex.ResourceFramework
{
    /// <summary>
    /// Creates PLC builders for the configurations of the data source named by <see cref="Properties"/>.
    /// A configuration is the set of XML files "&lt;name&gt;*.xml" in &lt;DataSourceRootPath&gt;/&lt;DataSource&gt;,
    /// followed by the same files under each data increment root; a node of an increment replaces the
    /// node of the same type and Name read before it.
    /// </summary>
    public static class Factory
    {
        public static IResourceFrameworkConfigurationProperties Properties { get; set; }

        /// <summary>
        /// Key of the encrypted TALDANEX3 configuration; held for it, not used on the data files.
        /// </summary>
        public static string DecryptionKey { get; set; }

        public static IPLCBuilder CreatePlcBuilderFromConfiguration(string name)
        {
            if (Properties == null)
                throw new InvalidOperationException("The resource framework properties are not set.");

            var roots = new List<string> { Properties.DataSourceRootPath };
            if (Properties.DataIncrementRootPaths != null)
                roots.AddRange(Properties.DataIncrementRootPaths);

            var files = roots.Where(r => !string.IsNullOrEmpty(r))
                .Select(r => Path.Combine(Path.Combine(AppContext.BaseDirectory, r), Properties.DataSource ?? string.Empty))
                .Where(Directory.Exists)
                .SelectMany(d => Directory.GetFiles(d, name + "*.xml").OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
                .ToList();
            if (files.Count == 0)
                throw new FileNotFoundException("No data file for configuration " + name + " in data source " + Properties.DataSource);

            var nodes = new List<IPLC>();
            foreach (var file in files)
            {
                foreach (var element in XDocument.Load(file).Root.Elements())
                {
                    var node = new Plc(element);
                    var nodeName = node.GetAttribute("Name")?.ToString();
                    int index = nodeName == null ? -1 : nodes.FindIndex(n => n.Type == node.Type && n.GetAttribute("Name")?.ToString() == nodeName);
                    if (index < 0)
                        nodes.Add(node);
                    else
                        nodes[index] = node;
                }
            }

            return new PlcBuilder(nodes);
        }
    }
}
