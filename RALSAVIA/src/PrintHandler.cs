/*
 * Builds and shows a printable WPF FlowDocument for the current project, in one of three forms
 * picked by the user: logic diagrams with their pin tables, a connection chart of every physical
 * pin in use, or a validation report of project errors. ShowPrintDialog asks for the form,
 * collapses every function object, calls one Create…Document builder and opens the result in a
 * modal FlowDocViewer. The diagram builder temporarily re-hosts the live designer canvases inside
 * Viewboxes and returns those Viewboxes to the caller. The caller empties them once the viewer
 * closes. Both pin tables share PrintIconAndIoName for their signal-type column, and it uses
 * GetPresentationForItemType for the label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Ixrano.RALSAVIA.Infrastructure.Resource;
using Ixrano.RALSAVIA.Logic;
using Obvavia.LanguageModel.Inputs;
using SwitchActivation = Obvavia.LanguageModel.Inputs.SwitchActivation;
using Obvavia.LanguageModel.Outputs;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;
using Ixrano.RALSAVIA.Logic.UIItems;

namespace Ixrano.RALSAVIA.Application
{
  /// <summary>
  /// Holds no state besides the project, so one instance can show the print dialog repeatedly.
  /// </summary>
  public class PrintHandler
  {
    /// <summary>
    /// The project whose schemes, pins and errors are printed. Note that CreateUsedPinsFlowDocument
    /// reads Project.Instance rather than this field.
    /// </summary>
    private readonly Project _project;

    public PrintHandler(Project project)
    {
      this._project = project;
    }

    /// <summary>
    /// Runs the whole print flow on the UI thread, blocking twice: first on the selection dialog,
    /// then on the document viewer.
    /// </summary>
    public void ShowPrintDialog()
    {
      SelectPrintDialog selectPrintDialog = new SelectPrintDialog() { Owner = System.Windows.Application.Current.MainWindow };
      selectPrintDialog.ShowDialog();
      bool? dialogResult = selectPrintDialog.DialogResult;
      bool flag = false;
      // Returns only when the dialog reports an explicit false. A null result falls through and a
      // document is still built.
      if (dialogResult.GetValueOrDefault() == flag && dialogResult.HasValue)
        return;
      // The wait cursor covers collecting items and building the document, which can be slow for
      // large projects.
      System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
      RalsaviaManager.Instance.FunctionObjectWindowHandler.Clear();
      // Gathers function objects from every scheme so each can be collapsed before any document is
      // built. This happens whichever document type was chosen.
      List<UIFunctionObject> functionObjects = new List<UIFunctionObject>();
      foreach (SchemeAndStatus schemeAndStatus in this._project.SchemesAndStatuses)
        functionObjects.AddRange(schemeAndStatus.DesignerCanvas.GetAllUIItems().OfType<UIFunctionObject>());
      foreach (UIFunctionObject uiFunctionObject in functionObjects)
      {
        uiFunctionObject.IsExpanded = false;
        // Done before CreateFunctionFlowDocument sets each DesignerCanvas as a Viewbox child,
        // since a WPF element may have only one visual parent.
        uiFunctionObject.DetachCanvasFromContent();
      }
      // Stays null unless the logic-diagram document is built, which makes the clean-up at the end
      // a no-op for the other two documents.
      List<Viewbox> itemContainers = null;
      FlowDocument document;
      if (selectPrintDialog.IsFunctionsSelected)
        document = this.CreateFunctionFlowDocument(out itemContainers);
      else if (selectPrintDialog.IsConnectionChartSelected)
        document = this.CreateUsedPinsFlowDocument();
      else
        document = this.CreateValidateChartDocument();
      // The title choice repeats the document branch above, so both must be kept in step when
      // adding a document type.
      string title;
      if (selectPrintDialog.IsFunctionsSelected)
        title = Utils.GetText("LogicDiagramsTitle");
      else if (selectPrintDialog.IsConnectionChartSelected)
        title = Utils.GetText("ConnectionChartText");
      else
        title = Utils.GetText("ValidateChartText");
      // Reset before the modal viewer opens so the user does not see a wait cursor while reading
      // the document.
      System.Windows.Input.Mouse.OverrideCursor = null;
      FlowDocViewer flowDocViewer = new FlowDocViewer(title, document) { Owner = System.Windows.Application.Current.MainWindow };
      // Any exception from showing the viewer is logged and the viewer closed, so the clean-up
      // below still runs.
      try
      {
        flowDocViewer.ShowDialog();
      }
      catch (Exception ex)
      {
        Taldanex.LogFramework.LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent("Print dialog failed due to internal bug in .NET 4");
        flowDocViewer.Close();
      }
      // Clearing each Viewbox's Child releases the designer canvases that were borrowed for
      // printing, so they are no longer parented to the print layout.
      if (itemContainers == null)
        return;
      foreach (Viewbox viewbox in itemContainers)
        viewbox.Child = null;
    }

    /// <summary>
    /// Builds the connection chart: a logo, a title and one table row per physical pin reported in
    /// use for the whole project.
    /// </summary>
    private FlowDocument CreateUsedPinsFlowDocument()
    {
      List<ToolBoxItemInputOutput> source = Project.Instance.ToolBoxItemStatusManager.GetAllPhysicalPinsInUse();
      FlowDocument destination = new FlowDocument();
      Table table = new Table();
      BlockUIContainer block1 = new BlockUIContainer(Utils.CreateImage("pack://application:,,,/RALSAVIA;component/Resources/ixrano.jpg"));
      destination.Blocks.Add(block1);
      Bold bold = new Bold();
      bold.FontSize = 16.0;
      bold.Inlines.Add(new Run(Utils.GetText("ConnectionChartText") + "\n"));
      Paragraph paragraph = new Paragraph();
      paragraph.Inlines.Add(bold);
      destination.Blocks.Add(paragraph);
      destination.Blocks.Add(table);
      // Only three columns are declared, while each row receives four cells.
      table.Columns.Add(new TableColumn());
      table.Columns.Add(new TableColumn());
      table.Columns.Add(new TableColumn());
      table.RowGroups.Add(new TableRowGroup());
      table.RowGroups[0].Rows.Add(new TableRow());
      // Row 0 is the silver header, so data rows start at index 1.
      TableRow row = table.RowGroups[0].Rows[0];
      row.Background = Brushes.Silver;
      row.Cells.Add(new TableCell(new Paragraph(new Bold(new Run(Utils.GetText("IoAliasText"))))));
      row.Cells.Add(new TableCell(new Paragraph(new Bold(new Run(Utils.GetText("IoNamePresentationText"))))));
      row.Cells.Add(new TableCell(new Paragraph(new Bold(new Run(Utils.GetText("PinText"))))));
      row.Cells.Add(new TableCell(new Paragraph(new Bold(new Run(Utils.GetText("SignalTypeText"))))));
      for (int index = 0; index < source.Count; ++index)
      {
        // Data item index maps to table row index + 1. Odd indexes are shaded, so for example
        // index 1 lands in row 2 with an AliceBlue background, giving alternating stripes after
        // the first data row.
        int number = index + 1;
        table.RowGroups[0].Rows.Add(new TableRow());
        row = table.RowGroups[0].Rows[number];
        if (index % 2 != 0)
          row.Background = Brushes.AliceBlue;
        ToolBoxItemInputOutput tbItem = source[index];
        row.Cells.Add(new TableCell(new Paragraph(new Run(tbItem.PresentationText))));
        row.Cells.Add(new TableCell(new Paragraph(new Run(tbItem.OriginalPresentationText))));
        row.Cells.Add(new TableCell(new Paragraph(new Run(tbItem.PhysicalPin))));
        // Adds the fourth cell, the signal type with an optional icon.
        this.PrintIconAndIoName(row, tbItem);
      }
      return destination;
    }

    /// <summary>
    /// Appends one cell combining a 20×20 icon and the localized signal-type text. The icon depends
    /// on the item type and on the BicItem's switch activation or electrical characteristic.
    /// </summary>
    private void PrintIconAndIoName(TableRow row, ToolBoxItem tbItem)
    {
      System.Windows.Controls.Image image = null;
      if (tbItem.ItemType == ItemType.DIGITAL_INPUT)
      {
        // A digital input whose BicItem is not IDigitalInputPin, or has another activation value,
        // gets the text without an icon.
        if (tbItem.BicItem is IDigitalInputPin bicItem)
        {
          if (bicItem.SwitchActivation == SwitchActivation.ActiveHigh)
          {
            image = Utils.CreateImage("pack://application:,,,/RALSAVIA.Logic;component/Resources/ActiveHigh.png");
            image.Width = image.Height = 20.0;
          }
          else if (bicItem.SwitchActivation == SwitchActivation.ActiveLow)
          {
            image = Utils.CreateImage("pack://application:,,,/RALSAVIA.Logic;component/Resources/ActiveLow.png");
            image.Width = image.Height = 20.0;
          }
        }
      }
      else if (tbItem.ItemType == ItemType.ANALOG_INPUT || tbItem.ItemType == ItemType.ANALOG_OUTPUT)
      {
        image = Utils.CreateImage("pack://application:,,,/RALSAVIA.Logic;component/Resources/Analog.png");
        image.Width = image.Height = 20.0;
      }
      else if (tbItem.ItemType == ItemType.DIGITAL_OUTPUT || tbItem.ItemType == ItemType.DIGITAL_OR_ANALOG_OUTPUT)
      {
        // For digital outputs whose BicItem is not an IOutputPin, the method returns before adding
        // any cell, so that row ends up one cell short.
        if (!(tbItem.BicItem is IOutputPin bicItem))
          return;
        if (bicItem.ElectricalCharacteristic == ElectricalCharacteristic.HighSide)
        {
          image = Utils.CreateImage("pack://application:,,,/RALSAVIA.Logic;component/Resources/Source.png");
          image.Width = image.Height = 20.0;
        }
        else if (bicItem.ElectricalCharacteristic == ElectricalCharacteristic.LowSide)
        {
          image = Utils.CreateImage("pack://application:,,,/RALSAVIA.Logic;component/Resources/Sink.png");
          image.Width = image.Height = 20.0;
        }
      }
      // The text is added even when no icon was chosen. For item types outside the handled ones,
      // both icon and text are empty.
      Paragraph paragraph = new Paragraph();
      if (image != null)
        paragraph.Inlines.Add(image);
      paragraph.Inlines.Add(this.GetPresentationForItemType(tbItem.ItemType));
      row.Cells.Add(new TableCell(paragraph));
    }

    /// <summary>
    /// Maps each of the five pin item types to a localized label. Any other type yields an empty
    /// string rather than throwing.
    /// </summary>
    private string GetPresentationForItemType(ItemType itemType)
    {
      switch (itemType)
      {
        case ItemType.DIGITAL_INPUT:
          return Utils.GetText("DigitalInputText");
        case ItemType.ANALOG_INPUT:
          return Utils.GetText("AnalogInputText");
        case ItemType.DIGITAL_OUTPUT:
          return Utils.GetText("DigitalOutputText");
        case ItemType.ANALOG_OUTPUT:
          return Utils.GetText("AnalogOutputText");
        case ItemType.DIGITAL_OR_ANALOG_OUTPUT:
          return Utils.GetText("AnalogOrDigitalSignalText");
        default:
          return string.Empty;
      }
    }

    /// <summary>
    /// Builds the logic-diagram document: a cover page, then one page per scheme with its canvas
    /// and pin table. If any function objects exist, a section follows with one page per function
    /// object canvas. Every Viewbox created is returned through itemContainers so the caller can
    /// release the canvases afterwards.
    /// </summary>
    private FlowDocument CreateFunctionFlowDocument(out List<Viewbox> itemContainers)
    {
      FlowDocument destination = new FlowDocument();
      itemContainers = new List<Viewbox>();
      BlockUIContainer block1 = new BlockUIContainer(Utils.CreateImage("pack://application:,,,/RALSAVIA;component/Resources/ixrano.jpg"));
      destination.Blocks.Add(block1);
      Bold bold1 = new Bold();
      bold1.FontSize = 30.0;
      // The leading newlines push the cover title down the first page.
      bold1.Inlines.Add(new Run("\n\n\n" + Utils.GetText("LogicDiagramsText")));
      Paragraph paragraph1 = new Paragraph();
      paragraph1.TextAlignment = TextAlignment.Center;
      paragraph1.Inlines.Add(bold1);
      destination.Blocks.Add(paragraph1);
      Run projectNameRun = new Run(this._project.ProjectName);
      Paragraph paragraph2 = new Paragraph();
      paragraph2.TextAlignment = TextAlignment.Center;
      paragraph2.Inlines.Add(projectNameRun);
      destination.Blocks.Add(paragraph2);
      foreach (SchemeAndStatus schemeAndStatus in this._project.SchemesAndStatuses)
      {
        // BreakPageBefore starts each scheme on a new printed page; the form-feed Run only gives
        // the paragraph some content.
        destination.Blocks.Add(new Paragraph(new Run("\f"))
        {
            BreakPageBefore = true
        });
        bold1 = new Bold();
        bold1.FontSize = 22.0;
        bold1.Inlines.Add(new Run(schemeAndStatus.SchemeNameAlias));
        paragraph1 = new Paragraph();
        paragraph1.TextAlignment = TextAlignment.Center;
        paragraph1.Inlines.Add(bold1);
        destination.Blocks.Add(paragraph1);
        Run run = new Run(schemeAndStatus.DesignerCanvas.SchemeDescription);
        paragraph1 = new Paragraph();
        paragraph1.TextAlignment = TextAlignment.Center;
        paragraph1.Inlines.Add(run);
        destination.Blocks.Add(paragraph1);
        // The live DesignerCanvas is placed in the document, not a copy, scaled down to at most
        // 650 units wide. IsEnabled is false so it cannot be edited while shown in the viewer.
        Viewbox viewbox = new Viewbox();
        viewbox.Child = schemeAndStatus.DesignerCanvas;
        viewbox.MaxWidth = 650.0;
        viewbox.IsEnabled = false;
        itemContainers.Add(viewbox);
        BlockUIContainer block2 = new BlockUIContainer(viewbox);
        destination.Blocks.Add(block2);
        // Unlike the connection chart, this table lists only the pins used on this scheme's
        // canvas, with the same header, striping and row layout.
        List<ToolBoxItemInputOutput> allPinsInUseOnCanvas = schemeAndStatus.DesignerCanvas.GetAllPinsInUseOnCanvas();
        Table table = new Table();
        destination.Blocks.Add(table);
        table.Columns.Add(new TableColumn());
        table.Columns.Add(new TableColumn());
        table.Columns.Add(new TableColumn());
        table.Columns.Add(new TableColumn());
        table.RowGroups.Add(new TableRowGroup());
        table.RowGroups[0].Rows.Add(new TableRow());
        TableRow row1 = table.RowGroups[0].Rows[0];
        row1.Background = Brushes.Silver;
        row1.Cells.Add(new TableCell(new Paragraph(new Bold(new Run(Utils.GetText("IoAliasText"))))));
        row1.Cells.Add(new TableCell(new Paragraph(new Bold(new Run(Utils.GetText("IoNamePresentationText"))))));
        row1.Cells.Add(new TableCell(new Paragraph(new Bold(new Run(Utils.GetText("PinText"))))));
        row1.Cells.Add(new TableCell(new Paragraph(new Bold(new Run(Utils.GetText("SignalTypeText"))))));
        for (int index = 0; index < allPinsInUseOnCanvas.Count; ++index)
        {
          int number = index + 1;
          table.RowGroups[0].Rows.Add(new TableRow());
          row1 = table.RowGroups[0].Rows[number];
          if (index % 2 != 0)
            row1.Background = Brushes.AliceBlue;
          ToolBoxItemInputOutput tbItem = allPinsInUseOnCanvas[index];
          row1.Cells.Add(new TableCell(new Paragraph(new Run(tbItem.PresentationText))));
          row1.Cells.Add(new TableCell(new Paragraph(new Run(tbItem.OriginalPresentationText))));
          row1.Cells.Add(new TableCell(new Paragraph(new Run(tbItem.PhysicalPin))));
          this.PrintIconAndIoName(row1, tbItem);
        }
      }
      // Function objects are collected again across all schemes. The section header is added only
      // when at least one exists, so a project without them ends after its last scheme page.
      List<UIFunctionObject> source = new List<UIFunctionObject>();
      foreach (SchemeAndStatus schemeAndStatus in this._project.SchemesAndStatuses)
        source.AddRange(schemeAndStatus.DesignerCanvas.GetAllUIItems().OfType<UIFunctionObject>());
      if (source.Count > 0)
      {
        destination.Blocks.Add(new Paragraph(new Run("\f"))
        {
            BreakPageBefore = true
        });
        bold1 = new Bold();
        bold1.FontSize = 22.0;
        bold1.Inlines.Add(new Run(Utils.GetText("FunctionObjectsText")));
        paragraph1 = new Paragraph();
        paragraph1.TextAlignment = TextAlignment.Center;
        paragraph1.Inlines.Add(bold1);
        destination.Blocks.Add(paragraph1);
        foreach (UIFunctionObject uiFunctionObject in source)
        {
          // Each function object's inner canvas gets its own page, headed by its toolbox item's
          // presentation text.
          destination.Blocks.Add(new Paragraph(new Run("\f"))
          {
              BreakPageBefore = true
          });
          bold1 = new Bold();
          bold1.FontSize = 16.0;
          bold1.Inlines.Add(new Run(uiFunctionObject.ToolBoxItem.PresentationText));
          paragraph1 = new Paragraph();
          paragraph1.TextAlignment = TextAlignment.Center;
          paragraph1.Inlines.Add(bold1);
          destination.Blocks.Add(paragraph1);
          Viewbox viewbox = new Viewbox();
          viewbox.Child = uiFunctionObject.DesignerCanvas;
          viewbox.MaxWidth = 650.0;
          viewbox.IsEnabled = false;
          itemContainers.Add(viewbox);
          BlockUIContainer block = new BlockUIContainer(viewbox);
          destination.Blocks.Add(block);
        }
      }
      return destination;
    }

    /// <summary>
    /// Builds the validation report from the project's error list. It writes one success message
    /// when the list is empty. Otherwise it writes program-level errors first, then item errors
    /// grouped under their scheme alias.
    /// </summary>
    private FlowDocument CreateValidateChartDocument()
    {
      List<ErrorData> projectErrors = this._project.GetProjectErrors();
      FlowDocument destination = new FlowDocument();
      BlockUIContainer block1 = new BlockUIContainer(Utils.CreateImage("pack://application:,,,/RALSAVIA;component/Resources/ixrano.jpg"));
      destination.Blocks.Add(block1);
      Bold bold = new Bold();
      bold.FontSize = 16.0;
      bold.Inlines.Add(new Run(Utils.GetText("ValidateChartText") + "\n"));
      Paragraph paragraph1 = new Paragraph();
      paragraph1.Inlines.Add(bold);
      destination.Blocks.Add(paragraph1);
      // Early return: with no errors, the report is just the logo, the title and the success
      // message.
      if (projectErrors.Count == 0)
      {
        bold = new Bold();
        bold.FontSize = 12.0;
        bold.Inlines.Add(new Run(Utils.GetText("AllLogicDiagramsAreCorrectMessage")));
        Paragraph paragraph2 = new Paragraph();
        paragraph2.TextAlignment = TextAlignment.Left;
        paragraph2.Inlines.Add(bold);
        destination.Blocks.Add(paragraph2);
        return destination;
      }
      IEnumerable<BicProgramErrorData> bicProgramErrors = projectErrors.OfType<BicProgramErrorData>();
      if (bicProgramErrors.Any<BicProgramErrorData>())
      {
        bold = new Bold();
        bold.FontSize = 12.0;
        bold.Inlines.Add(new Run(Utils.GetText("BicProgramErrorsMessage")));
        Paragraph paragraph2 = new Paragraph();
        paragraph2.TextAlignment = TextAlignment.Left;
        paragraph2.Inlines.Add(bold);
        destination.Blocks.Add(paragraph2);
        // Every error code of every program-level error is flattened into one sequence and
        // appended in list order.
        foreach (IErrorCode errorCode in bicProgramErrors.SelectMany<BicProgramErrorData, IErrorCode>(err => err.ErrorCodes))
        {
          // The HTML-appending helper works on a viewer, so the document is attached to a
          // throwaway viewer for each call. It is detached afterwards so that FlowDocViewer can
          // host it later.
          FlowDocumentScrollViewer documentScrollViewer = new FlowDocumentScrollViewer();
          documentScrollViewer.Document = destination;
          Taldanex.MVVMFramework.Converters.System.Windows.Controls.ControlExtensions.TryParseAndAppendHtml(documentScrollViewer, errorCode.Description);
          documentScrollViewer.Document = null;
        }
      }
      // GroupBy keeps groups in the order their scheme alias first appears in the error list, and
      // each group keeps its errors' relative order.
      foreach (IGrouping<string, ItemErrorData> grouping in projectErrors.OfType<ItemErrorData>().GroupBy<ItemErrorData, string>(err => err.SchemaNameAlias))
      {
        bold = new Bold();
        bold.FontSize = 12.0;
        bold.Inlines.Add(new Run(grouping.Key));
        Paragraph paragraph2 = new Paragraph();
        paragraph2.TextAlignment = TextAlignment.Left;
        paragraph2.Inlines.Add(bold);
        destination.Blocks.Add(paragraph2);
        foreach (ItemErrorData itemErrorData in grouping)
        {
          Paragraph paragraph3 = new Paragraph();
          // The top padding separates consecutive affected items within a scheme group.
          paragraph3.Padding = new Thickness(0.0, 5.0, 0.0, 0.0);
          paragraph3.Inlines.Add(new Underline(new Run(itemErrorData.AffectedItem.PresentationText)));
          destination.Blocks.Add(paragraph3);
          // Item errors with null ErrorCodes still show the underlined item name, just without
          // descriptions.
          if (itemErrorData.ErrorCodes != null)
          {
            foreach (IErrorCode errorCode in itemErrorData.ErrorCodes)
            {
              FlowDocumentScrollViewer documentScrollViewer = new FlowDocumentScrollViewer();
              documentScrollViewer.Document = destination;
              Taldanex.MVVMFramework.Converters.System.Windows.Controls.ControlExtensions.TryParseAndAppendHtml(documentScrollViewer, errorCode.Description);
              documentScrollViewer.Document = null;
            }
          }
        }
        // A blank paragraph separates one scheme's group from the next.
        destination.Blocks.Add(new Paragraph(new Run("\n")));
      }
      return destination;
    }
  }
}
