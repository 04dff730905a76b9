/*
 * Window that shows a given flow document and prints it on request, using the presentation text as
 * both the title and the print job description.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Ixrano.RALSAVIA.Application
{
	public partial class FlowDocViewer : Window
	{
		private readonly FlowDocument _flowDoc;

		public FlowDocViewer()
		{
			this.InitializeComponent();
			this.Loaded += this.FlowDocViewerLoaded;
		}

		public FlowDocViewer(string documentPresentation, FlowDocument flowDoc)
		{
			this.InitializeComponent();
			this.DocumentPresentation = documentPresentation;
			this.Title = documentPresentation;
			this._flowDoc = flowDoc;
			this.Loaded += this.FlowDocViewerLoaded;
		}

		public string DocumentPresentation { get; private set; }

		private void FlowDocViewerLoaded(object sender, RoutedEventArgs e)
		{
			// The document is attached on Loaded; with the parameterless constructor _flowDoc
			// stays null and the viewer shows nothing.
			this._docViewer.Document = this._flowDoc;
		}

		private void PrintButtonClick(object sender, RoutedEventArgs e)
		{
			this.PrintDocument(this._flowDoc);
		}

		private void PrintDocument(FlowDocument document)
		{
			var pd = new PrintDialog();

			var showDialog = pd.ShowDialog();

			// The layout changes only when the user confirms the print dialog; cancelling leaves
			// the document as it is.
			if (showDialog.GetValueOrDefault())
			{
				// The on-screen layout values are saved here and restored after printing, so the
				// page settings do not affect the view.
				var documentPageHeight = document.PageHeight;
				var documentPageWidth = document.PageWidth;
				var documentPadding = document.PagePadding;
				var documentColumnGap = document.ColumnGap;
				var documentColumnWidth = document.ColumnWidth;

				document.PageHeight = pd.PrintableAreaHeight;
				document.PageWidth = pd.PrintableAreaWidth;
				document.PagePadding = new Thickness(50);
				document.ColumnGap = 25;
				// With a printable width of 816, (816 - 25 - 50 - 50) * 2 gives 1382, which is
				// wider than the page, so the text flows in a single column.
				document.ColumnWidth = (document.PageWidth - document.ColumnGap - document.PagePadding.Left - document.PagePadding.Right) * 2;

				pd.PrintDocument(((IDocumentPaginatorSource)document).DocumentPaginator, this.DocumentPresentation);

				document.PageHeight = documentPageHeight;
				document.PageWidth = documentPageWidth;
				document.PagePadding = documentPadding;
				document.ColumnGap = documentColumnGap;
				document.ColumnWidth = documentColumnWidth;
			}
		}
	}
}
