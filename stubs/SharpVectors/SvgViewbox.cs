// Stand-in for SharpVectors.Converters.SvgViewbox (SharpVectors, not served by NuGet here): a Viewbox that
// loads the SVG named by Source (a pack or file URI) and draws its <path d="..."> elements.
using System;
using System.IO;
using Path = System.Windows.Shapes.Path;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Xml.Linq;

namespace SharpVectors.Converters
{
    public class SvgViewbox : Viewbox
    {
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register(
            "Source", typeof(Uri), typeof(SvgViewbox), new FrameworkPropertyMetadata(null, (d, e) => ((SvgViewbox)d).Load((Uri)e.NewValue)));

        public Uri Source
        {
            get { return (Uri)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        private void Load(Uri uri)
        {
            Child = null;
            if (uri == null) return;
            Stream stream = uri.IsFile ? File.OpenRead(uri.LocalPath) : Application.GetResourceStream(uri)?.Stream;
            if (stream == null) return;
            using (stream)
            {
                XElement svg = XElement.Load(stream);
                var canvas = new Canvas();
                string[] box = ((string)svg.Attribute("viewBox") ?? "").Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (box.Length == 4)
                {
                    canvas.Width = double.Parse(box[2], System.Globalization.CultureInfo.InvariantCulture);
                    canvas.Height = double.Parse(box[3], System.Globalization.CultureInfo.InvariantCulture);
                }
                foreach (XElement p in svg.Descendants().Where(x => x.Name.LocalName == "path" && x.Attribute("d") != null))
                {
                    string fill = (string)p.Attribute("fill");
                    canvas.Children.Add(new Path
                    {
                        Data = Geometry.Parse((string)p.Attribute("d")),
                        Fill = string.IsNullOrEmpty(fill) || fill == "none" ? null : (Brush)new BrushConverter().ConvertFromString(fill),
                        Stroke = p.Attribute("stroke") != null ? (Brush)new BrushConverter().ConvertFromString((string)p.Attribute("stroke")) : null,
                    });
                }
                Child = canvas;
            }
        }
    }
}
