/*
 * Runs the HTML-to-FlowDocument stylesheet from start to finish and checks the XAML it produces.
 * Convert loads the stylesheet with fixed settings and validates the prepared HTML against the
 * application schema. It then transforms the HTML, reads the output back without whitespace-only
 * text, and validates that output against a FlowDocument schema. Both validation handlers rethrow,
 * so invalid input or output fails the test inside Convert, before any assertion runs. The tests
 * then walk the returned element tree, whose names are qualified with the XAML presentation
 * namespace.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Xsl;
using Xunit;

namespace MVVMFramework.Tests
{
    /// <summary>
    /// Runs HTMLToFlowdoc.xsl as Html2FlowdocumentConverter.Convert does: the doctype that defines nbsp
    /// is put in front, a snippet is wrapped in a div, and the settings go in as string parameters.
    /// </summary>
    public class HtmlToFlowdocTransformTests
    {
        /// <summary>
        /// Every element the stylesheet emits is in this namespace, so expected names are built as
        /// P + local name.
        /// </summary>
        private static readonly XNamespace P = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private static readonly string Folder = Path.Combine(AppContext.BaseDirectory, "FormattedDocument");

        /// <summary>
        /// isCompleteDocument decides whether the HTML is wrapped in a div. makeCompleteDocument
        /// and standAlone are passed to the stylesheet as the strings "True" and "False".
        /// </summary>
        private static XElement Convert(string html, bool isCompleteDocument, bool makeCompleteDocument, bool standAlone = true)
        {
            var xslt = new XslCompiledTransform();
            // XsltSettings(true, true) turns on the document() function and embedded script. The
            // URL resolver lets the stylesheet load files relative to its own path.
            xslt.Load(Path.Combine(Folder, "HTMLToFlowdoc.xsl"), new XsltSettings(true, true), new XmlUrlResolver());
            var args = new XsltArgumentList();
            args.AddParam("MakeStandAlone", "", standAlone ? "True" : "False");
            args.AddParam("MediaRootResolvingReplacementToken", "", "$MEDIAROOT$");
            args.AddParam("FlowDirection", "", "RightToLeft");
            args.AddParam("Language", "", "fa-IR");
            args.AddParam("MediaRootPath", "", "/opt/media");
            args.AddParam("MakeCompleteDocument", "", makeCompleteDocument ? "True" : "False");
            args.AddParam("FontFamilies", "", "Segoe UI");
            args.AddParam("BaseFontSize", "", "12");
            // The internal DTD declares nbsp, which plain XML does not define, so &nbsp; in the
            // input would otherwise fail to parse.
            string prepared = "<!DOCTYPE html [ <!ENTITY nbsp \"&#x00A0;\"> ]>" + (isCompleteDocument ? html : "<div>" + html + "</div>");
            // A null resolver stops the loader from fetching anything outside the string.
            var input = new XmlDocument { XmlResolver = null };
            input.LoadXml(prepared);
            input.Schemas.Add(null, Path.Combine(Folder, "FormattedDocument_BasApp.xsd"));
            // The handler throws on the first schema error, whether it is a warning or an error.
            input.Validate((s, e) => throw e.Exception);
            var writer = new StringWriter();
            // The transform reads a fresh reader over the same string, not the validated document.
            // DtdProcessing.Parse is needed because XmlReader refuses a DOCTYPE by default.
            using (var reader = XmlReader.Create(new StringReader(prepared), new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null }))
                xslt.Transform(reader, args, XmlWriter.Create(writer, xslt.OutputSettings));
            // Read back as Html2FlowdocumentConverter.InstantiateDocument reads the XAML: whitespace-only text is dropped.
            var output = XElement.Load(XmlReader.Create(new StringReader(writer.ToString()), new XmlReaderSettings { IgnoreWhitespace = true }));

            var schemas = new XmlSchemaSet();
            schemas.Add(null, Path.Combine(Folder, "FlowDocument.xsd"));
            // The output is wrapped in a new XDocument, because validation through XDocument needs
            // a document.
            new XDocument(output).Validate(schemas, (s, e) => throw e.Exception);
            return output;
        }

        [Fact]
        public void TurnsAnHtmlSnippetIntoFlowDocumentBlocks()
        {
            // The snippet starts with loose inline text before any block element, and it mixes a
            // heading, a paragraph with a link, a break and an image, a list and a table.
            var section = Convert("Intro <b>bold</b>&nbsp;<i>it</i><h1>Title</h1><p>See <a href=\"https://example.org/x\">link</a><br/><img src=\"pic.png\"/></p>" +
                                  "<ul><li>one</li><li><p>two</p></li></ul><table><tr><th>H</th><td>C</td></tr></table>", false, false);

            Assert.Equal(P + "Section", section.Name);
            Assert.Equal("RightToLeft", (string)section.Attribute("FlowDirection"));
            Assert.Equal("fa-IR", (string)section.Attribute("Language"));
            Assert.Equal("Segoe UI", (string)section.Attribute("FontFamily"));
            var div = section.Elements().Single();
            Assert.Equal(P + "Section", div.Name);
            var blocks = div.Elements().ToList();
            // The loose inline text becomes its own Paragraph ahead of the heading's Paragraph,
            // the p's Paragraph, the List and the Table.
            Assert.Equal(new[] { "Paragraph", "Paragraph", "Paragraph", "List", "Table" }, blocks.Select(b => b.Name.LocalName));
            // The non-breaking space reaches the text as U+00A0.
            Assert.Equal("Intro bold\u00A0it", blocks[0].Value);
            Assert.Equal(new[] { "Bold", "Italic" }, blocks[0].Elements().Select(e => e.Name.LocalName));
            // With BaseFontSize set to 12, the h1 is expected at FontSize 24.
            Assert.Equal("24", (string)blocks[1].Attribute("FontSize"));
            Assert.Equal("https://example.org/x", (string)blocks[2].Element(P + "Hyperlink").Attribute("NavigateUri"));
            Assert.NotNull(blocks[2].Element(P + "LineBreak"));
            // In stand-alone mode the relative image source is prefixed with MediaRootPath and a
            // slash.
            Assert.Equal("/opt/media/pic.png", (string)blocks[2].Descendants(P + "Image").Single().Attribute("Source"));
            // A li with bare text and a li holding a p must each give exactly one Paragraph.
            Assert.Equal(new[] { "one", "two" }, blocks[3].Elements(P + "ListItem").Select(li => li.Element(P + "Paragraph").Value));
            var cells = blocks[4].Descendants(P + "TableCell").ToList();
            Assert.Equal(new[] { "H", "C" }, cells.Select(c => c.Value));
            // A th cell is marked bold.
            Assert.Equal("Bold", (string)cells[0].Attribute("FontWeight"));
        }

        [Fact]
        public void KeepsTheSpaceBetweenInlineElementsButNotAtTheEdgesOfAParagraph()
        {
            // A space between inline elements must be kept, and a newline plus a space must
            // collapse to one space. Spaces at the edges of a p are dropped, while the newline
            // inside pre is kept.
            var blocks = Convert("<b>Fixed:</b> <i>timer</i>\n <u>set</u><p> <b>a</b> </p><pre><b>x</b>\n<b>y</b></pre>", false, false).Descendants(P + "Paragraph").ToList();

            // Text as the FlowDocument shows it: text nodes and the Text of a Run.
            var shown = blocks.Select(b => string.Concat(b.DescendantNodes().Select(n => n is XText t ? t.Value : (string)(n as XElement)?.Attribute("Text"))));
            Assert.Equal(new[] { "Fixed: timer set", "a", "x\ny" }, shown);
        }

        [Fact]
        public void TurnsACompleteDocumentIntoAFlowDocumentAndKeepsTheMediaTokenWhenNotStandAlone()
        {
            // This passes a whole html document with no div wrapper, asks for a complete document
            // and turns stand-alone mode off.
            var document = Convert("<html><head><title>Notes</title></head><body><p><img src=\"a.png\"/></p></body></html>", true, true, standAlone: false);

            Assert.Equal(P + "FlowDocument", document.Name);
            // The head's title text does not reach the FlowDocument.
            Assert.DoesNotContain("Notes", document.Value);
            // When the output is not stand-alone, the media token is kept in front of the relative
            // path instead of the media root.
            Assert.Equal("$MEDIAROOT$a.png", (string)document.Descendants(P + "Image").Single().Attribute("Source"));
        }
    }
}
