/*
 * Places a nested function block on a designer canvas. Each instance owns an inner
 * FunctionObjectDesignerCanvas with its own ConnectionManager. Every outer connector is paired
 * with an opposite connector shown inside: outer inputs feed InnerOutputConnectors and outer
 * outputs feed InnerInputConnectors. Three constructors build the same inner canvas and then fill
 * it from scratch, from a deserialized project element, or by cloning another block. IsExpanded
 * and the open button swap the inner canvas in and out of Content, and static events tell
 * listeners about deletion, opening and expansion. Renaming replaces the template text with a
 * TextBox whose key and focus handlers commit or cancel the name and record an undoable
 * NameChange.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Obvavia.Graph;
using Obvavia.LanguageModel;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;
using Ixrano.RALSAVIA.Logic.UndoRedo;
using Ixrano.RALSAVIA.PresentationFramework.Controls;

namespace Ixrano.RALSAVIA.Logic.UIItems
{
   /// <summary>
   /// These parts are looked up by name in OnApplyTemplate, and any that are missing are skipped.
   /// PART_BorderCompact is looked up as well, but only when a rename starts. PART_ExpandButton is
   /// not: the template binds it to IsExpanded, which attaches and detaches the inner canvas.
   /// </summary>
   [TemplatePart(Name = "PART_ContextMenu", Type = typeof(MenuItem))]
   [TemplatePart(Name = "PART_ResetNameContextMenu", Type = typeof(MenuItem))]
   [TemplatePart(Name = "PART_ExpandButton", Type = typeof(ToggleButton))]
   [TemplatePart(Name = "PART_OpenButton", Type = typeof(ToggleButton))]
   [TemplatePart(Name = "PART_ResizeThumb", Type = typeof(ResizeThumb))]
   public class UIFunctionObject : UIItem
   {
      #region Fields

      /// <summary>
      /// The callback runs only when the value actually changes. Because the default is false and
      /// the constructors assign Content directly, setting false on a block that is already false
      /// does not clear Content.
      /// </summary>
      public static readonly DependencyProperty IsExpandedProperty =
         DependencyProperty.Register("IsExpanded",
                                     typeof(bool),
                                     typeof(UIFunctionObject),
                                     new PropertyMetadata(false, IsExpandedChangedCallback));

      /// <summary>
      /// Cached copy of ToolBoxItem.UserDefinedName. It is kept current by
      /// ToolBoxItemPropertyChanged and by a committed rename, serves as the old value of a
      /// NameChange, and is pushed back to the toolbox item by Initialize when set.
      /// </summary>
      private string _userDefinedName;
      /// <summary>
      /// Loaded fires again each time the element re-enters the visual tree, so this flag keeps the
      /// inner connector grid from being added more than once.
      /// </summary>
      private bool _isLoaded;
      /// <summary>
      /// Found only when a rename starts. It stays null until then, yet SimulateKeyDown and
      /// BindUiItemToToolBoxItem dereference it.
      /// </summary>
      private ContentPresenter _textPresenter;
      private MenuItem _contextMenu;
      private bool _isEditing;
      private string _previousDescription;

      #endregion

      #region Events

      /// <summary>
      /// These events are static, so one subscriber hears from every block and must tell them apart
      /// by the sender argument.
      /// </summary>
      public static event DeleteFunctionObjectEventHandler Deleted;
      public static event OpenFunctionObjectEventHandler Opened;
      public static event ExpandedFunctionObjectEventHandler Expanded;

      #endregion

      #region Constructors

      static UIFunctionObject()
      {
         DefaultStyleKeyProperty.OverrideMetadata(typeof(UIFunctionObject), new FrameworkPropertyMetadata(typeof(UIFunctionObject)));
      }

      /// <summary>
      /// Builds a new block with no connectors yet; CreateFunctionObjectFromLanguageManagerItem
      /// adds them later. The inner canvas and its ConnectionManager must exist before anything
      /// else touches DesignerCanvas.
      /// </summary>
      public UIFunctionObject(ToolBoxItem toolBoxItem, IFunctionObject functionObject, DesignerCanvas parentDesignerCanvas)
         : base(toolBoxItem)
      {
         ToolBoxItem = toolBoxItem;
         ParentDesignerCanvas = parentDesignerCanvas;
         InnerInputConnectors = new ObservableCollection<Connector>();
         InnerOutputConnectors = new ObservableCollection<Connector>();

         LanguageItem = functionObject;
         LanguageManagerFunctionObject = functionObject;
         Identifier = functionObject.Identifier;

         if (LanguageManagerFunctionObject == null)
         {
            throw new System.ApplicationException("Error while creating function object!");
         }

         // The inner canvas starts at 300 by 300 and shares the language item's schema. It copies
         // the parent's schema names, so every nesting level reports the same names as its parent.
         DesignerCanvas = new FunctionObjectDesignerCanvas(this)
         {
            Width = 300,
            Height = 300,
            Schema = LanguageManagerFunctionObject.Schema,
            BelongsToUIitem = true,
            SchemaName = ParentDesignerCanvas.SchemaName,
            SchemaNameAlias = ParentDesignerCanvas.SchemaNameAlias
         };

         // Wires inside the block live in this manager, while wires to the outer connectors live
         // in the parent canvas's manager. That is why ResetState and CheckStates query two
         // different managers.
         ConnectionManager = new ConnectionManager();
         DesignerCanvas.ConnectionManager = ConnectionManager;

         // The inner connector layout is built on Loaded because it binds to the inner canvas's
         // actual size.
         Loaded += UIFunctionLoaded;

         // Subscribes to name changes on the toolbox item. _userDefinedName is still null at this
         // point, so no name is copied back.
         Initialize();

         // The inner canvas is shown immediately, whatever IsExpanded says.
         Content = DesignerCanvas;
      }

      public string Image
      {
         get
         {
            // Always null.
            return null;
         }
      }

      /// <summary>
      /// Deserializing constructor. It sets up the same inner canvas as above, then restores
      /// identifiers, position, connectors and the inner diagram from the saved element.
      /// </summary>
      public UIFunctionObject(ISFunctionObject deserializedFunctionObject, ToolBoxItem toolBoxItem, IFunctionObject functionObject, DesignerCanvas parentDesignerCanvas, MergeInformation mergeInformation)
         : base(toolBoxItem)
      {
         ParentDesignerCanvas = parentDesignerCanvas;
         InnerInputConnectors = new ObservableCollection<Connector>();
         InnerOutputConnectors = new ObservableCollection<Connector>();

         Identifier = functionObject.Identifier;
         LanguageItem = functionObject;
         LanguageManagerFunctionObject = functionObject;

         if (LanguageManagerFunctionObject == null)
         {
            throw new System.ApplicationException("Error while creating function object!");
         }

         DesignerCanvas = new FunctionObjectDesignerCanvas(this)
         {
            Width = 300,
            Height = 300,
            Schema = LanguageManagerFunctionObject.Schema,
            BelongsToUIitem = true,
            SchemaName = ParentDesignerCanvas.SchemaName,
            SchemaNameAlias = ParentDesignerCanvas.SchemaNameAlias
         };

         ConnectionManager = new ConnectionManager();
         DesignerCanvas.ConnectionManager = ConnectionManager;

         Loaded += UIFunctionLoaded;

         Initialize();

         // Must run after DesignerCanvas exists, because it replaces the canvas's Schema and
         // builds the inner diagram into it.
         CreateFunctionObjectFromXml(deserializedFunctionObject, functionObject, mergeInformation);

         Content = DesignerCanvas;
      }

      /// <summary>
      /// Copy constructor. ID and UniqueID are copied unchanged, and the copy references the same
      /// language item as the source. Connectors are rebuilt from the source's
      /// FunctionObjectConnector instances, and connectors of any other type are not carried over.
      /// </summary>
      public UIFunctionObject(UIFunctionObject uiFunctionObject, DesignerCanvas parentDesignerCanvas)
         : base(uiFunctionObject.ToolBoxItem)
      {
         ParentDesignerCanvas = parentDesignerCanvas;
         ToolBoxItem = uiFunctionObject.ToolBoxItem;

         ID = uiFunctionObject.ID;
         UniqueID = uiFunctionObject.UniqueID;

         InnerInputConnectors = new ObservableCollection<Connector>();
         InnerOutputConnectors = new ObservableCollection<Connector>();

         // An outer input is paired with an inner output, so a signal entering the block leaves
         // from the left edge of the inner canvas. Outer outputs mirror this on the right.
         foreach (FunctionObjectConnector connector in uiFunctionObject.InputConnectors.OfType<FunctionObjectConnector>())
         {
            var newConnector = new FunctionObjectConnector(connector.InterfaceConnector, connector, this);
            InputConnectors.Add(newConnector);
            InnerOutputConnectors.Add(newConnector.OppositeConnector);
         }
         foreach (FunctionObjectConnector connector in uiFunctionObject.OutputConnectors.OfType<FunctionObjectConnector>())
         {
            var newConnector = new FunctionObjectConnector(connector.InterfaceConnector, connector, this);
            OutputConnectors.Add(newConnector);
            InnerInputConnectors.Add(newConnector.OppositeConnector);
         }

         Identifier = uiFunctionObject.Identifier;
         LanguageItem = uiFunctionObject.LanguageManagerFunctionObject;
         LanguageManagerFunctionObject = uiFunctionObject.LanguageManagerFunctionObject;

         if (LanguageManagerFunctionObject == null)
         {
            throw new System.ApplicationException("Error while creating function object!");
         }

         DesignerCanvas = new FunctionObjectDesignerCanvas(this)
         {
            Width = 300,
            Height = 300,
            Schema = LanguageManagerFunctionObject.Schema,
            BelongsToUIitem = true,
            SchemaName = ParentDesignerCanvas.SchemaName,
            SchemaNameAlias = ParentDesignerCanvas.SchemaNameAlias
         };

         ConnectionManager = new ConnectionManager();
         DesignerCanvas.ConnectionManager = ConnectionManager;

         Loaded += UIFunctionLoaded;

         // Canvas.SetLeft and SetTop are applied right after the copy, so the clone appears
         // exactly on top of the source.
         Type = uiFunctionObject.Type;
         Left = uiFunctionObject.Left;
         Top = uiFunctionObject.Top;
         Width = uiFunctionObject.Width;
         Height = uiFunctionObject.Height;

         Canvas.SetLeft(this, Left);
         Canvas.SetTop(this, Top);

         // Runs after this block's own ConnectionManager has been attached to the inner canvas.
         DesignerCanvas.CloneAllItems(uiFunctionObject.DesignerCanvas);

         Initialize();
         Content = DesignerCanvas;

         // Assigned last. If true, the change callback raises Expanded and reattaches the canvas.
         // If false, no change fires and Content stays set.
         IsExpanded = uiFunctionObject.IsExpanded;
      }

      #endregion

      #region Properties

      public ConnectionManager ConnectionManager { get; private set; }

      /// <summary>
      /// Same object as LanguageItem; every constructor assigns both.
      /// </summary>
      public IFunctionObject LanguageManagerFunctionObject { get; protected set; }

      public ushort Identifier { get; protected set; }

      /// <summary>
      /// The block is NotAvailiable as soon as any direct UIItem on the inner canvas is. Nested
      /// blocks answer through this same override, so the check recurses, and an empty inner canvas
      /// gives Availiable.
      /// </summary>
      public override AvailiableInConfiguration AvailiableInConfiguration
      {
         get
         {
            foreach (var uiItem in DesignerCanvas.Children.OfType<UIItem>())
            {
               if (uiItem.AvailiableInConfiguration == AvailiableInConfiguration.NotAvailiable)
               {
                  return AvailiableInConfiguration.NotAvailiable;
               }
            }
            return AvailiableInConfiguration.Availiable;
         }
      }

      #endregion

      #region Private Methods

      /// <summary>
      /// Called exactly once per constructor, so each instance subscribes once to its toolbox item.
      /// </summary>
      private void Initialize()
      {
         if (ToolBoxItem != null)
         {
            ToolBoxItem.PropertyChanged += ToolBoxItemPropertyChanged;
            if (_userDefinedName != null)
            {
               ToolBoxItem.UserDefinedName = _userDefinedName;
            }
         }
      }

      /// <summary>
      /// Matches the exact property name string, so a renamed property would silently stop the
      /// sync.
      /// </summary>
      private void ToolBoxItemPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
      {
         if (e.PropertyName.Equals("UserDefinedName"))
         {
            _userDefinedName = ToolBoxItem.UserDefinedName;
         }
      }

      #endregion

      #region Public Propeties

      public bool IsExpanded
      {
         get
         {
            return (bool)GetValue(IsExpandedProperty);
         }
         set
         {
            SetValue(IsExpandedProperty, value);
         }
      }

      #endregion

      #region Dependency Props

      /// <summary>
      /// Ignores values that are not bool and objects that are not a UIFunctionObject. On true,
      /// Expanded is raised before the canvas is attached, so handlers run while Content is still
      /// the previous value.
      /// </summary>
      private static void IsExpandedChangedCallback(DependencyObject dependencyObject,
                                                    DependencyPropertyChangedEventArgs e)
      {
         if (!(e.NewValue is bool))
         {
            return;
         }
         if (dependencyObject as UIFunctionObject == null)
         {
            return;
         }

         var uiFunctionObject = dependencyObject as UIFunctionObject;
         if (!(bool) e.NewValue)
         {
            uiFunctionObject.DetachCanvasFromContent();
         }
         else
         {
            if (Expanded != null)
            {
               Expanded(uiFunctionObject, new System.EventArgs());
            }
            uiFunctionObject.AttachCanvasToContent();
         }
      }

      private void AttachCanvasToContent()
      {
         Content = DesignerCanvas;
      }

      /// <summary>
      /// A WPF element can have only one visual parent, so the inner canvas must leave Content
      /// before it can be hosted anywhere else.
      /// </summary>
      public void DetachCanvasFromContent()
      {
         Content = null;
      }

      #endregion

      #region Events

      /// <summary>
      /// Builds a grid that tracks the inner canvas's ActualWidth and ActualHeight and holds two
      /// ItemsControls. Inner inputs sit on the right and inner outputs on the left. The sources
      /// are observable collections, so connectors added later appear without rebuilding.
      /// </summary>
      private void UIFunctionLoaded(object sender, RoutedEventArgs e)
      {
         if (_isLoaded)
         {
            return;
         }

         var grid = new Grid();

         var widthBinding = new Binding() { Source = DesignerCanvas, Path = new PropertyPath("ActualWidth") };
         var heightBinding = new Binding() { Source = DesignerCanvas, Path = new PropertyPath("ActualHeight") };

         grid.SetBinding(WidthProperty, widthBinding);
         grid.SetBinding(HeightProperty, heightBinding);

         // The grid becomes a child of the inner canvas, which is why code that walks
         // DesignerCanvas.Children filters with OfType<UIItem>.
         DesignerCanvas.Children.Add(grid);

         var connectorContainerIn = new ItemsControl
         {
            ItemsSource = InnerInputConnectors,
            HorizontalAlignment = HorizontalAlignment.Right,
            VerticalAlignment = VerticalAlignment.Center
         };
         var connectorContainerOut = new ItemsControl
         {
            ItemsSource = InnerOutputConnectors,
            HorizontalAlignment = HorizontalAlignment.Left,
            VerticalAlignment = VerticalAlignment.Center
         };

         grid.Children.Add(connectorContainerIn);
         grid.Children.Add(connectorContainerOut);
         _isLoaded = true;
      }

      /// <summary>
      /// Each template application finds the parts afresh and attaches handlers to them.
      /// </summary>
      public override void OnApplyTemplate()
      {
         base.OnApplyTemplate();

         _contextMenu = Template.FindName("PART_ContextMenu", this) as MenuItem;
         if (_contextMenu != null)
         {
            _contextMenu.Click += ChangeNameMenuItemClick;
         }
         var resetNameMenuItem = Template.FindName("PART_ResetNameContextMenu", this) as MenuItem;
         if (resetNameMenuItem != null)
         {
            resetNameMenuItem.Click += ResetNameContextMenuClick;
         }
         var openButton = Template.FindName("PART_OpenButton", this) as ToggleButton;
         if (openButton != null)
         {
            openButton.Click += OpenButtonClick;
         }
         var resizeThumb = Template.FindName("PART_ResizeThumb", this) as ResizeThumb;
         if (resizeThumb != null)
         {
            resizeThumb.MouseMove += ResizeThumbMouseMove;
         }
      }

      /// <summary>
      /// Collapses the block and empties Content so the inner canvas is free to be displayed by
      /// whoever handles Opened.
      /// </summary>
      private void OpenButtonClick(object sender, RoutedEventArgs routedEventArgs)
      {
         IsExpanded = false;
         Content = null;

         Opened(this, new System.EventArgs());
      }

      /// <summary>
      /// Marks mouse moves over the resize thumb as handled, so they do not bubble to handlers
      /// further up.
      /// </summary>
      private void ResizeThumbMouseMove(object sender, MouseEventArgs e)
      {
         e.Handled = true;
      }

      /// <summary>
      /// Clears the user-defined name and, when the block sits directly in a DesignerCanvas,
      /// records an undo step. PresentationText is read after the clear, so the step holds the text
      /// shown once the custom name is gone.
      /// </summary>
      private void ResetNameContextMenuClick(object sender, RoutedEventArgs e)
      {
         if (ToolBoxItem != null)
         {
            string oldName = ToolBoxItem.UserDefinedName;
            ToolBoxItem.UserDefinedName = string.Empty;

            var undoableDesignerCanvas = Parent as DesignerCanvas;
            if (undoableDesignerCanvas != null)
            {
               undoableDesignerCanvas.UndoRedoHandler.AddUndoableItem(new NameChange(ToolBoxItem, oldName, ToolBoxItem.PresentationText));
            }
         }
      }

      #endregion

      public DesignerCanvas ParentDesignerCanvas { get; protected set; }

      public FunctionObjectDesignerCanvas DesignerCanvas { get; protected set; }

      public ObservableCollection<Connector> InnerInputConnectors { get; protected set; }

      public ObservableCollection<Connector> InnerOutputConnectors { get; protected set; }

      /// <summary>
      /// Removes the language item from the parent schema and clears usage marks inside, then
      /// raises Deleted. The element itself is not removed from any visual tree here.
      /// </summary>
      public override void Destroy()
      {
         ParentDesignerCanvas.Schema.RemoveItem(LanguageItem);
         DesignerCanvas.RemoveUsedInSchemeFromItems();

         if (Deleted != null)
         {
            Deleted(this, new System.EventArgs());
         }
      }

      /// <summary>
      /// Takes the lock state from a directly parenting DesignerCanvas and resets every direct
      /// child UIItem; nested blocks recurse through this same override. It then clears state,
      /// switches off every mode and collapses.
      /// </summary>
      public override void Reset()
      {
         var designerCanvas = Parent as DesignerCanvas;
         if (designerCanvas != null)
         {
            IsLocked = designerCanvas.IsLocked;
         }
         foreach (UIItem uiItem in DesignerCanvas.Children.OfType<UIItem>())
         {
            uiItem.Reset();
         }
         ResetState();
         ScenarioMode = TimeMode = FaultSearchMode = SimulationMode = false;
         IsExpanded = false;  
      }

      /// <summary>
      /// Intentionally does nothing; a block's state is derived from its output connectors by
      /// CheckStates.
      /// </summary>
      public override void SetState(GraphicalState state)
      {
      }

      /// <summary>
      /// Only connections attached to output connectors are cleared: outer ones through the
      /// parent's manager and inner ones through this block's manager. Connectors without a
      /// connection are skipped.
      /// </summary>
      public override void ResetState()
      {
         GraphicalState = GraphicalState.NotActive;
         foreach (Connection connection in OutputConnectors.Select(c => this.ParentDesignerCanvas.ConnectionManager.GetConnection(c)).Where(connection => connection != null))
         {
            connection.IsActive = false;
         }
         foreach (Connection connection in InnerOutputConnectors.Select(c => this.DesignerCanvas.ConnectionManager.GetConnection(c)).Where(connection => connection != null))
         {
            connection.IsActive = false;
         }
      }

      /// <summary>
      /// The block is Active only when every output connector is. For example, two outputs with one
      /// Active give NotActive, and a block with no outputs counts as Active because All over an
      /// empty set is true. Each output's state is then copied to the far end of its connection.
      /// </summary>
      public void CheckStates()
      {
         GraphicalState = OutputConnectors.All(p => p.GraphicalState == GraphicalState.Active)
              ? GraphicalState.Active : GraphicalState.NotActive;

         foreach (Connector outputConnector in OutputConnectors)
         {
            Connection connection = ParentDesignerCanvas.ConnectionManager.GetConnection(outputConnector);
            if (connection != null)
            {
               // A connection can store this connector as either Source or Target, so the state is
               // written to whichever end is not the connector itself.
               if (!Equals(connection.Target, outputConnector))
               {
                  connection.Target.GraphicalState = outputConnector.GraphicalState;
                  connection.IsActive = (outputConnector.GraphicalState == GraphicalState.Active);
               }
               else
               {
                  connection.Source.GraphicalState = outputConnector.GraphicalState;
                  connection.IsActive = (outputConnector.GraphicalState == GraphicalState.Active);
               }
            }
         }
      }

      /// <summary>
      /// Inner counterpart of CheckStates. It uses this block's own ConnectionManager and does not
      /// change the block's GraphicalState.
      /// </summary>
      public void CheckStatesInner()
      {
         foreach (Connector outputConnector in InnerOutputConnectors)
         {
            Connection connection = ConnectionManager.GetConnection(outputConnector);
            if (connection != null)
            {
               if (!Equals(connection.Target, outputConnector))
               {
                  connection.Target.GraphicalState = outputConnector.GraphicalState;
                  connection.IsActive = (outputConnector.GraphicalState == GraphicalState.Active);
               }
               else
               {
                  connection.Source.GraphicalState = outputConnector.GraphicalState;
                  connection.IsActive = (outputConnector.GraphicalState == GraphicalState.Active);
               }
            }
         }
      }

      /// <summary>
      /// Hides every other outer connector together with its inner opposite, then shows the given
      /// one. Passing null hides them all. The opposite of the chosen connector is left as it was.
      /// </summary>
      public override void SetConnectorStyle(Connector connector)
      {
         foreach (Connector item in OutputConnectors.Where(c => !Equals(c, connector)))
         {
            item.Visualize = false;
            if (item is FunctionObjectConnector)
            {
               ((FunctionObjectConnector)item).OppositeConnector.Visualize = false;
            }
         }
         foreach (Connector item in InputConnectors.Where(c => !Equals(c, connector)))
         {
            item.Visualize = false;
            if (item is FunctionObjectConnector)
            {
               ((FunctionObjectConnector)item).OppositeConnector.Visualize = false;
            }
         }
         if (connector != null)
         {
            connector.Visualize = true;
         }
      }
      
      /// <summary>
      /// Keeps the replacement item and rebinds all connectors and the inner schema to it.
      /// </summary>
      public override void SaveUniqueLanguageManagerItem(IItem uniqueItem)
      {
         _uniqueItem = uniqueItem;
         FillWithNewLanguageItem(_uniqueItem);
      }

      /// <summary>
      /// Items that are not IFunctionObject are ignored. Connectors are matched by index, so the
      /// new item is first padded up to the UI's counts. For example, a new item with 1 input under
      /// a block showing 3 gets AddInputConnector twice. Extra connectors on the new item stay
      /// unbound.
      /// </summary>
      private void FillWithNewLanguageItem(IItem newItem)
      {
         if (newItem is IFunctionObject)
         {
            var filedFunctionObject = (newItem as IFunctionObject);

            //Update connectors
            if (filedFunctionObject.InputConnectors.Length < InputConnectors.Count)
            {
               int tempConnectorCount = InputConnectors.Count - filedFunctionObject.InputConnectors.Length;
               for (int i = 0; i < tempConnectorCount; i++)
               {
                  filedFunctionObject.AddInputConnector();
               }
            } 
            if (filedFunctionObject.OutputConnectors.Length < OutputConnectors.Count)
            {
               int tempConnectorCount = OutputConnectors.Count - filedFunctionObject.OutputConnectors.Length;
               for (int i = 0; i < tempConnectorCount; i++)
               {
                  filedFunctionObject.AddOutputConnector();
               }    
            }
            // Each outer connector takes the new language connector, and its inner opposite takes
            // that connector's opposite, keeping the pairs aligned.
            for (int i = 0; i < InputConnectors.Count; i++)
            {
               InputConnectors[i].InterfaceConnector = filedFunctionObject.InputConnectors[i];
               if (InputConnectors[i] is FunctionObjectConnector && InputConnectors[i].InterfaceConnector != null)
               {
                  var temp = InputConnectors[i] as FunctionObjectConnector;
                  IConnector connector = InputConnectors[i].InterfaceConnector;
                  temp.OppositeConnector.InterfaceConnector = connector.OppositeConnector;
               }
            }
            for (int i = 0; i < OutputConnectors.Count; i++)
            {
               OutputConnectors[i].InterfaceConnector = filedFunctionObject.OutputConnectors[i];
               if (OutputConnectors[i] is FunctionObjectConnector && OutputConnectors[i].InterfaceConnector != null)
               {
                  var temp = OutputConnectors[i] as FunctionObjectConnector;
                  IConnector connector = OutputConnectors[i].InterfaceConnector;
                  temp.OppositeConnector.InterfaceConnector = connector.OppositeConnector;
               }
            }

            // Passes the new item's schema down, so nested items are rebound the same way.
            DesignerCanvas.SaveUniqueLanguageManagerItem(filedFunctionObject.Schema);
         }
      }

      public override IItem GetItem()
      {
         return LanguageItem;
      }

      /// <summary>
      /// Clamps the position. Left is at least StartPositionForArea1 + 14 and Top at least 10, and
      /// the block stays 34 px from the right and 20 px from the bottom of the parent. For example,
      /// a parent 800 wide, a block 200 wide and X 700 give Left 566. The far-edge clamp runs last,
      /// so in a parent too small for the block it wins over the minimum.
      /// </summary>
      public override void SetPosition(Point position)
      {
         Top = position.Y;
         Left = position.X;
         Left = Left > ParentDesignerCanvas.StartPositionForArea1 + 14 ? Left : ParentDesignerCanvas.StartPositionForArea1 + 14;
         if (Top < 10)
         {
            Top = 10;
         }
         if (Left > ParentDesignerCanvas.ActualWidth - this.ActualWidth - 34)
         {
            Left = ParentDesignerCanvas.ActualWidth - this.ActualWidth - 34;
         }
         if (Top > ParentDesignerCanvas.ActualHeight - this.ActualHeight - 20)
         {
            Top = ParentDesignerCanvas.ActualHeight - this.ActualHeight - 20;            
         }

         Canvas.SetLeft(this, Left);
         Canvas.SetTop(this, Top);
      }

      /// <summary>
      /// Applies the same minimums, but instead of pulling the block back from the far edges it
      /// asks the parent to grow and keeps the requested position.
      /// </summary>
      public override void SetPositionAndAdjustCanvas(Point position)
      {
         Top = position.Y;
         Left = position.X;
         Left = Left > ParentDesignerCanvas.StartPositionForArea1 + 14 ? Left : ParentDesignerCanvas.StartPositionForArea1 + 14;
         if (Top < 10)
         {
            Top = 10;
         }
         if (Left > ParentDesignerCanvas.ActualWidth - ActualWidth - 34)
         {
            ParentDesignerCanvas.AutoResizeCanvas();
         }
         if (Top > ParentDesignerCanvas.ActualHeight - ActualHeight - 20)
         {
            ParentDesignerCanvas.AutoResizeCanvas();
         }

         Canvas.SetLeft(this, Left);
         Canvas.SetTop(this, Top);
      }

      /// <summary>
      /// A null element throws, and a NaN position becomes 0. Every saved connector adds a new
      /// connector to functionObject, so that item must start without connectors or they
      /// accumulate.
      /// </summary>
      public void CreateFunctionObjectFromXml(ISFunctionObject deserializedFunctionObject, IFunctionObject functionObject, MergeInformation mergeInformation)
      {
         if (deserializedFunctionObject == null)
         {
            throw new System.NullReferenceException("Trying to create function object with a xml element that is null!");
         }

         ID = deserializedFunctionObject.ID;
         UniqueID = deserializedFunctionObject.UniqueID;
         Type = deserializedFunctionObject.Type;
         Left = deserializedFunctionObject.Left;
         Top = deserializedFunctionObject.Top;
         var designer = deserializedFunctionObject.LogicDiagram;

         if (double.IsNaN(Left))
         {
            Left = 0;
         }

         if (double.IsNaN(Top))
         {
            Top = 0;
         }

         var serializedInputConnectors = deserializedFunctionObject.InputConnectors;
         if (serializedInputConnectors != null)
         {
            foreach (var serializedNumberedConnector in serializedInputConnectors)
            {
               var newConnector = new FunctionObjectConnector(functionObject.AddInputConnector(), serializedNumberedConnector, IoDirection.Out, this);
               InputConnectors.Add(newConnector);
               InnerOutputConnectors.Add(newConnector.OppositeConnector);
            }
         }

         var serializedOutputConnectors = deserializedFunctionObject.OutputConnectors;
         if (serializedOutputConnectors != null)
         {
            foreach (var serializedNumberedConnector in serializedOutputConnectors)
            {
               var newConnector = new FunctionObjectConnector(functionObject.AddOutputConnector(), serializedNumberedConnector, IoDirection.In, this);
               OutputConnectors.Add(newConnector);
               InnerInputConnectors.Add(newConnector.OppositeConnector);
            }
         }

         DesignerCanvas.Schema = functionObject.Schema;
         if (designer != null)
         {
            // The inner diagram is built between these two positioning calls, so the canvas is
            // returned to its default positioning afterwards.
            DesignerCanvas.SetConstructingAreaPositioning();
            DesignerCanvas.CreateSchemeFromXml(designer, null, null, mergeInformation);
            DesignerCanvas.SetDefaultAreaPositioning();
         }

         Canvas.SetLeft(this, Left);
         Canvas.SetTop(this, Top);
      }

      /// <summary>
      /// A null item is ignored. Unlike the XML path, this reuses the item's existing connectors
      /// and gives them empty names.
      /// </summary>
      public virtual void CreateFunctionObjectFromLanguageManagerItem(IFunctionObject functionObject)
      {
         if (functionObject == null)
         {
            return;
         }

         foreach (IConnector numberedConnector in functionObject.InputConnectors)
         {
            var newConnector = new FunctionObjectConnector(numberedConnector, IoDirection.Out, string.Empty, this);
            InputConnectors.Add(newConnector);
            InnerOutputConnectors.Add(newConnector.OppositeConnector);
         }
         foreach (IConnector numberedConnector in functionObject.OutputConnectors)
         {
            var newConnector = new FunctionObjectConnector(numberedConnector, IoDirection.In, string.Empty, this);
            OutputConnectors.Add(newConnector);
            InnerInputConnectors.Add(newConnector.OppositeConnector);
         }

         DesignerCanvas.CreateSchemeFromLanguageManager(functionObject.Schema);
      }

      /// <summary>
      /// Refreshes every output on the inner canvas and resolves the item type of output pins
      /// through the project's status manager. Nested blocks are then refreshed recursively.
      /// </summary>
      public void RefreshOutputSignalTypes()
      {
         foreach (var uiItem in DesignerCanvas.GetAllUIItems().OfType<UIOutput>())
         {
            uiItem.RefreshSignalType();

            if (ItemTypeResolver.IsOutputPin(uiItem.Type))
            {
               uiItem.ToolBoxItemOutput.ItemType = Project.Instance.ToolBoxItemStatusManager.GetItemTypeOfOutputPin(uiItem.ToolBoxItemOutput);
            }
         }

         foreach (var uiItem in DesignerCanvas.GetAllUIItems().OfType<UIFunctionObject>())
         {
            uiItem.RefreshOutputSignalTypes();
         }
      }

      /// <summary>
      /// Replaces the presenter's content with a wrapping TextBlock, up to 200 wide, bound to
      /// PresentationText. _textPresenter must already be set.
      /// </summary>
      private void BindUiItemToToolBoxItem(ToolBoxItem toolBoxItem)
      {
         var textBinding = new Binding
         {
            Source = toolBoxItem,
            Path = new PropertyPath("PresentationText")
         };
         var contentPrecenter = new TextBlock
         {
            TextWrapping = TextWrapping.Wrap
         };
         _textPresenter.Content = contentPrecenter;
         contentPrecenter.MaxWidth = 200;
         ((TextBlock) _textPresenter.Content).SetBinding(TextBlock.TextProperty, textBinding);
      }
      /// <summary>
      /// Starts an in-place rename. It does nothing if the block is locked or the template has no
      /// PART_BorderCompact. IsLocked stays set while editing so a second click cannot start
      /// another edit. The current text is kept for Escape to restore.
      /// </summary>
      private void ChangeNameMenuItemClick(object sender, RoutedEventArgs e)
      {
         _textPresenter = Template.FindName("PART_BorderCompact", this) as ContentPresenter;
         if (IsLocked || _textPresenter == null)
         {
            return;
         }
         IsLocked = true;

         var textboxCombobox = new TextBox
         {
            TextWrapping = TextWrapping.Wrap,
            MaxWidth = 200
         };

         string descriptionText = string.Empty;
         var textBlock = _textPresenter.Content as TextBlock;
         if (textBlock != null)
         {
            descriptionText = textBlock.Text;
         }
         else
         {
            var textBox = _textPresenter.Content as TextBox;
            if (textBox != null)
            {
               descriptionText = textBox.Text;
            }
         }

         textboxCombobox.Text = descriptionText;
         _textPresenter.Content = textboxCombobox;

         RegisterTextBoxEventHandlers(textboxCombobox);

         textboxCombobox.SelectAll();
         _previousDescription = descriptionText;
      }

      /// <summary>
      /// Paired with UnRegisterTextBoxEventHandlers, so each edit box is attached exactly once and
      /// released on commit or cancel.
      /// </summary>
      private void RegisterTextBoxEventHandlers(TextBox tb)
      {
         if (tb != null)
         {
            tb.LostKeyboardFocus += TbLostKeyboardFocus;
            tb.Loaded += TbLoaded;
            tb.KeyDown += TbKeyDown;
         }
      }

      private void UnRegisterTextBoxEventHandlers(TextBox tb)
      {
         if (tb != null)
         {
            tb.LostKeyboardFocus -= TbLostKeyboardFocus;
            tb.Loaded -= TbLoaded;
            tb.KeyDown -= TbKeyDown;
         }
      }

      /// <summary>
      /// Escape is marked handled so it does not bubble further. Every key is forwarded, and keys
      /// other than Escape and Return change nothing, leaving the TextBox in place.
      /// </summary>
      private void TbKeyDown(object sender, KeyEventArgs e)
      {
         if (e.Key == Key.Escape)
         {
            e.Handled = true;
         }
         SimulateKeyDown(sender, e.Key);
      }

      /// <summary>
      /// Moves focus into the box as soon as it appears, so typing goes straight into it.
      /// </summary>
      private void TbLoaded(object sender, RoutedEventArgs e)
      {
         FocusManager.SetFocusedElement(this, (TextBox)sender);
         Keyboard.Focus((TextBox)sender);
      }

      /// <summary>
      /// A focus loss while the left button is down, such as a click elsewhere, commits like
      /// Return. Any other focus loss is cancelled and focus goes back to the box.
      /// </summary>
      private void TbLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
      {
         if (Mouse.LeftButton == MouseButtonState.Pressed)
         {
            SimulateKeyDown(sender, Key.Return);
         }
         else
         {
            e.Handled = true;
            Keyboard.Focus((TextBox)sender);
         }
      }

      /// <summary>
      /// Escape restores the saved text and rebinds to the toolbox item. Return takes the typed
      /// text, records an undo step from the cached name, stores the name, marks the project as
      /// changed and rebinds. Either way the shown text is made bold and the lock is released.
      /// </summary>
      private void SimulateKeyDown(object sender, Key key)
      {
         if (key == Key.Escape)
         {
            _textPresenter.Content = new TextBlock { Text = _previousDescription , TextWrapping = TextWrapping.Wrap};
            _isEditing = false;
            UnRegisterTextBoxEventHandlers(sender as TextBox);

            // We need to rebind the toolboxitem when escaping
            BindUiItemToToolBoxItem(ToolBoxItem);
         }
         else if (key == Key.Return)
         {
            string newText;
            if (_textPresenter.Content is TextBox)
            {
               newText = (_textPresenter.Content as TextBox).Text;
            }
            else
            {
               // Used when the content is not a TextBox; the name then becomes the content's
               // ToString text.
               newText = _textPresenter.Content.ToString();
            }
            DesignerCanvas undoableDesignerCanvas = Parent as DesignerCanvas;
            if (undoableDesignerCanvas != null)
            {
               undoableDesignerCanvas.UndoRedoHandler.AddUndoableItem(new NameChange (ToolBoxItem, _userDefinedName, newText));
            }
            ToolBoxItem.UserDefinedName = newText;

            _previousDescription = newText;
            _isEditing = false;
            _userDefinedName = newText;
            UnRegisterTextBoxEventHandlers(sender as TextBox);
            Project.Instance.HasUnsavedChanges = true;

            BindUiItemToToolBoxItem(ToolBoxItem);
         }

         TextBlock descriptionTextBlock = _textPresenter.Content as TextBlock;
         if (descriptionTextBlock != null)
         {
            descriptionTextBlock.FontWeight = FontWeights.Bold;
         }
         if (key == Key.Escape || key == Key.Return)
         {
            IsLocked = false;
         }
      }

      /// <summary>
      /// Returns the direct visual parent only, or null if that is not a DesignerCanvas. This can
      /// differ from ParentDesignerCanvas.
      /// </summary>
      public DesignerCanvas GetParentCanvas()
      {
         return Parent as DesignerCanvas;
      }


   }
}
