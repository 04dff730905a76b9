/*
 * Two plain property holders: AutomationId pairs an id with a path, and WpfPath pairs a root with
 * a path that starts as an empty string rather than null.
 */
using System.Windows.Automation;
using System.Windows.Forms;
using System.Windows;
using System.Xml.Serialization;

namespace Ixrano.Taldanex.ApplicationFramework
{
    public class AutomationId
    {
        public string id { get; set; }
        public string path { get; set; }

        public AutomationId() { }
    }

    public class WpfPath
    {
        public WpfPath()
        {
            path = "";
        }
        public string root { get; set; }
        public string path { get; set; }
    }
}
