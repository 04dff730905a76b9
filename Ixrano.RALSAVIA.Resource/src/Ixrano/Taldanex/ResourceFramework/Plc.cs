using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Ixrano.Taldanex.Infrastructure;

namespace Ixrano.Taldanex.ResourceFramework
{
    /// <summary>
    /// A configuration node read from an XML element: the element name is the type, the XML attributes
    /// are its attributes in order, an &lt;Attribute Name="..." Value="..."/&gt; child adds one more
    /// (for names that repeat) and every other child element is a child node.
    /// </summary>
    internal class Plc : IPLC
    {
        private const string AttributeElement = "Attribute";

        private readonly List<KeyValuePair<string, IGDT>> _attributes = new List<KeyValuePair<string, IGDT>>();

        internal Plc(XElement element)
        {
            Type = element.Name.LocalName;
            Children = new List<IPLC>();
            foreach (var attribute in element.Attributes())
                _attributes.Add(new KeyValuePair<string, IGDT>(attribute.Name.LocalName, new Gdt(attribute.Value)));

            foreach (var child in element.Elements())
            {
                if (child.Name.LocalName == AttributeElement)
                    _attributes.Add(new KeyValuePair<string, IGDT>((string)child.Attribute("Name"), new Gdt((string)child.Attribute("Value") ?? child.Value)));
                else
                    Children.Add(new Plc(child));
            }
        }

        public string Type { get; }

        public List<IPLC> Children { get; }

        public List<IGDT> Attributes => _attributes.Select(a => a.Value).ToList();

        public IGDT GetAttribute(string name)
        {
            return _attributes.FirstOrDefault(a => a.Key == name).Value;
        }

        public List<IGDT> GetAttributes(string name)
        {
            return _attributes.Where(a => a.Key == name).Select(a => a.Value).ToList();
        }

        public bool HasAttribute(string name)
        {
            return _attributes.Any(a => a.Key == name);
        }
    }
}
