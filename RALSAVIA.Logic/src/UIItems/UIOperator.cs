/*
 * Provides the shared behaviour of operator blocks on the design canvas. A block is built from a
 * toolbox item, from a deserialized project item, or by copying another operator, and Initialize
 * then picks its SVG symbol from the operator type. Pins are added or removed only inside the
 * min/max limits held in the protected fields. Each change goes to the language item first, then
 * to the UI connector list, then marks the project unsaved and pushes an undo entry on the owning
 * canvas. SaveUniqueLanguageManagerItem makes the pin counts of the UI and the language item equal
 * and then binds each UI connector to the language connector at the same index. Positioning keeps
 * the block inside the canvas, Reset clears the modes, and Destroy deletes its connections and
 * removes the item from the schema.
 */
using Obvavia.Graph;
using Obvavia.LanguageModel;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;
using Ixrano.RALSAVIA.Logic.HelpClasses;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Ixrano.Taldanex.LogFramework;

namespace Ixrano.RALSAVIA.Logic.UIItems
{
    /// <summary>
    /// Base class for UI Operators.
    /// </summary>
    public abstract class UIOperator : UIItem
    {
        /// <summary>
        /// Pin-count bounds checked by the add and remove methods: an add needs the current count
        /// below the max, and a remove needs it above the min. They are not assigned in this class.
        /// </summary>
        protected int _minInputConnectors;
        protected int _maxInputConnectors;
        protected int _minOutputConnectors;
        protected int _maxOutputConnectors;

        /// <summary>
        /// The registered default is TimeSpan.Zero as text ("00:00:00"), but Initialize overwrites
        /// it with an empty string in every constructor, so an operator built here starts with an
        /// empty Time.
        /// </summary>
        public static readonly DependencyProperty TimeProperty = DependencyProperty.Register(
            "Time", typeof(string), typeof(UIOperator), new UIPropertyMetadata(TimeSpan.FromSeconds(0).ToString()));

        public static readonly DependencyProperty IsMinTimeProperty = DependencyProperty.Register(
            "IsMinTime", typeof(bool), typeof(UIOperator), new UIPropertyMetadata(false));

        public static readonly DependencyProperty IsTimeBasedOperatorProperty = DependencyProperty.Register(
            "IsTimeBasedOperator", typeof(bool), typeof(UIOperator), new UIPropertyMetadata(false));

        /// <summary>
        /// Makes WPF look up the default style keyed to UIOperator, so operator blocks get the
        /// template defined for this type.
        /// </summary>
        static UIOperator()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(UIOperator), new FrameworkPropertyMetadata(typeof(UIOperator)));
        }

        /// <summary>
        /// The base constructor receives toolBoxItem before the null check here runs, so the
        /// exception below is raised only after the base constructor has returned.
        /// </summary>
        protected UIOperator(ToolBoxItem toolBoxItem)
            : base(toolBoxItem)
        {
            if (toolBoxItem == null)
            {
                throw new NullReferenceException("Trying to create a uiitem with null object!");
            }

            ToolBoxItem = toolBoxItem;

            // Create connectors for new operator.
            foreach (IConnector c in toolBoxItem.BicItem.InputConnectors)
            {
                // Input pins copy the language connector's ConnectorUsage into InputType, which
                // RemoveUnusedConnector later compares against its list of unremovable usages;
                // output pins get no InputType.
                InputConnectors.Add(new Connector(c) { ParentUiItem = this, Direction = IoDirection.In, InputType = c.ConnectorUsage });
            }

            foreach (IConnector c in toolBoxItem.BicItem.OutputConnectors)
            {
                OutputConnectors.Add(new Connector(c) { ParentUiItem = this, Direction = IoDirection.Out });
            }

            // Initialize runs after the connectors exist; it sets the visual content and clears
            // the time properties.
            Initialize();
        }

        /// <summary>
        /// Constructor for an operator that is being loaded from a xml project file.
        /// </summary>
        /// <param name="deserializedOperator">
        /// The deserialized project item that is responsible for this operator.
        /// </param>
        /// <param name="toolBoxItem">
        /// The toolbox item where we should find the item model handling the accutal operator.
        /// </param>
        protected UIOperator(ISOperator deserializedOperator, ToolBoxItem toolBoxItem)
            : base(toolBoxItem)
        {
            // Position, unique ID and pins all come from the saved item; Initialize then adds the
            // symbol and clears the time properties, as on the other construction paths.
            CreateOperatorFromXml(deserializedOperator);
            Initialize();

        }
        /// <summary>
        /// Constructor for an operator that needs to be duplicated when copy and paste is used.
        /// </summary>
        /// <param name="uiOperator">Operator to duplicate</param>
        protected UIOperator(UIOperator uiOperator)
            : base(uiOperator.ToolBoxItem)
        {
            // Copy data from the operator to be duplicated.
            ToolBoxItem = uiOperator.ToolBoxItem;

            // Create connectors for new operator.
            foreach (Connector c in uiOperator.InputConnectors)
            {
                // Each pin of the source operator is wrapped in a new Connector owned by this
                // copy, so the copy has the same number and order of pins as the original.
                InputConnectors.Add(new Connector(c) { ParentUiItem = this, Direction = IoDirection.In });
            }

            foreach (Connector c in uiOperator.OutputConnectors)
            {
                OutputConnectors.Add(new Connector(c) { ParentUiItem = this, Direction = IoDirection.Out });
            }

            Left = uiOperator.Left;
            Top = uiOperator.Top;

            // The attached Canvas properties are set as well as Left and Top, so the copy is drawn
            // at the original's position until it is moved.
            Canvas.SetLeft(this, Left);
            Canvas.SetTop(this, Top);

            Initialize();
        }
        /// <summary>
        /// The base language item cast to IOperator; it is null for any other kind of item, and the
        /// null-conditional calls in the add and remove methods then treat the change as refused.
        /// </summary>
        public IOperator LanguageItem
        {
            get { return base.LanguageItem as IOperator; }
        }

        /// <summary>
        /// The same BicItem that DestroyItem removes from the canvas schema.
        /// </summary>
        public override IItem GetItem()
        {
            return ToolBoxItem.BicItem;
        }

        #region dependency properties

        /// <summary>
        /// Time
        /// </summary>
        public string Time
        {
            get { return (string)GetValue(TimeProperty); }
            protected set { SetValue(TimeProperty, value); }
        }

        /// <summary>
        /// Is min time
        /// </summary>
        public bool IsMinTime
        {
            get { return (bool)GetValue(IsMinTimeProperty); }
            protected set { SetValue(IsMinTimeProperty, value); }
        }

        /// <summary>
        /// Is time base operator
        /// </summary>
        public bool IsTimeBasedOperator
        {
            get { return (bool)GetValue(IsTimeBasedOperatorProperty); }
            protected set { SetValue(IsTimeBasedOperatorProperty, value); }
        }

        #endregion dependency properties

        #region Private methods

        /// <summary>
        /// The throw expression raises before anything is assigned, so Tag always ends up holding a
        /// non-null deserialized item.
        /// </summary>
        private void CreateOperatorFromXml(ISOperator deserializedOperator)
        {
            //Set datacontext to the element that contains logic for this operator
            Tag = deserializedOperator ?? throw new NullReferenceException("Trying to create operator with a xml element that is null!");

            if (deserializedOperator != null)
                UniqueID = deserializedOperator.UniqueID;

            if (deserializedOperator != null)
                Left = deserializedOperator.Left;

            if (deserializedOperator != null)
                Top = deserializedOperator.Top;

            //Set the operators size and position
            if (double.IsNaN(Left))
            {
                Left = 0;
            }
            if (double.IsNaN(Top))
            {
                Top = 0;
            }

            if (deserializedOperator?.InputConnectors != null)
            {
                foreach (ISConnector c in deserializedOperator.InputConnectors)
                {
                    // Direction is not set here for loaded connectors; only the parent link is
                    // filled in.
                    InputConnectors.Add(new Connector(c) { ParentUiItem = this });
                }
            }

            if (deserializedOperator?.OutputConnectors != null)
            {
                foreach (ISConnector c in deserializedOperator.OutputConnectors)
                {
                    OutputConnectors.Add(new Connector(c) { ParentUiItem = this });
                }
            }

            Canvas.SetLeft(this, Left);
            Canvas.SetTop(this, Top);
        }

        /// <summary>
        /// The symbol is a 20x20 SvgViewbox by default; OR enlarges it to 26, NOT to 32 and BRANCH
        /// to 24. Any other type keeps a 20x20 box with no source.
        /// </summary>
        private void Initialize()
        {
            var connector = new SharpVectors.Converters.SvgViewbox();
            connector.Height = 20;
            connector.Width = 20;
            connector.Stretch = System.Windows.Media.Stretch.Uniform;
            connector.Source = null;

            switch (Type)
            {
                case ItemType.AND:
                    connector.Source = new Uri(@"pack://application:,,,/RALSAVIA.Logic;component/Resources/AND_v3.svg");
                    break;

                case ItemType.OR:
                    connector.Height = 26;
                    connector.Width = 26;
                    connector.Source = new Uri(@"pack://application:,,,/RALSAVIA.Logic;component/Resources/OR_v3.svg");
                    break;
                case ItemType.NOT:
                    connector.Height = 32;
                    connector.Width = 32;
                    connector.Source = new Uri("pack://application:,,,/RALSAVIA.Logic;component/Resources/Not_new_v1-01.svg");
                    break;
                case ItemType.BRANCH:
                    connector.Height = 24;
                    connector.Width = 24;
                    connector.Source = new Uri("pack://application:,,,/RALSAVIA.Logic;component/Resources/Branch_v5.svg");
                    break;
            }

            Content = connector;

            // The empty string replaces the dependency property default, and both time flags are
            // cleared, on every construction path.
            Time = "";
            IsMinTime = false;
            IsTimeBasedOperator = false;
        }

        /// <summary>
        /// Acts only when the direct parent is a DesignerCanvas; otherwise the call is ignored.
        /// Example: on an 800-wide canvas with a 60-wide block and StartPositionForArea1 at 100, a
        /// block outside a function object dropped at x=50 moves to 100, and one dropped at x=750
        /// is pulled back to 800-60-20=720.
        /// </summary>
        public override void SetPosition(Point position)
        {
            if (Parent is DesignerCanvas dc)
            {
                Top = position.Y;
                Left = position.X;

                if (Left < 0) { Left = 0; }
                if (!BelongsToFunctionObject)
                {
                    Left = Left > dc.StartPositionForArea1 ? Left : dc.StartPositionForArea1;
                }
                // The top edge keeps at least 10 units, and the right and bottom edges keep a
                // 20-unit margin. The right and bottom clamps run last, so on a canvas smaller
                // than the block plus margins they override the earlier minimums.
                if (Top < 10) { Top = 10; }
                if (Left > dc.ActualWidth - ActualWidth - 20) { Left = dc.ActualWidth - ActualWidth - 20; }
                if (Top > dc.ActualHeight - ActualHeight - 20) { Top = dc.ActualHeight - ActualHeight - 20; }

                Canvas.SetLeft(this, Left);
                Canvas.SetTop(this, Top);
            }
        }
        /// <summary>
        /// Same lower clamps as SetPosition, but past the right or bottom margin the canvas is
        /// grown with AutoResizeCanvas instead, and the requested Left and Top are kept.
        /// </summary>
        public override void SetPositionAndAdjustCanvas(Point position)
        {
            if (Parent is DesignerCanvas dc)
            {
                Top = position.Y;
                Left = position.X;

                if (Left < 0) { Left = 0; }
                if (!BelongsToFunctionObject)
                {
                    Left = Left > dc.StartPositionForArea1 ? Left : dc.StartPositionForArea1;
                }
                if (Top < 10) { Top = 10; }
                if (Left > dc.ActualWidth - ActualWidth - 20)
                {
                    dc.AutoResizeCanvas();
                }
                if (Top > dc.ActualHeight - ActualHeight - 20)
                {
                    dc.AutoResizeCanvas();
                }
                Canvas.SetLeft(this, Left);
                Canvas.SetTop(this, Top);

            }
        }

        /// <summary>
        /// Iterates over copies of the connector lists, so the loops stay valid if deleting a
        /// connection changes the collections. Without a canvas nothing is removed, including the
        /// schema entry.
        /// </summary>
        private void DestroyItem()
        {
            var dc = Utility.GetDesignerCanvas(this);
            if (dc == null) return;

            foreach (var c in OutputConnectors.ToList())
            {
                dc.ConnectionManager.DeleteConnection(c);
            }

            foreach (var c in InputConnectors.ToList())
            {
                dc.ConnectionManager.DeleteConnection(c);
            }

            dc.Schema.RemoveItem(GetItem());
        }

        #endregion Private methods

        public override void Destroy()
        {
            DestroyItem();
        }

        /// <summary>
        /// _resetInProgress is held true while the four modes are switched off and the state is
        /// reset, and cleared once the lock state has been copied.
        /// </summary>
        public override void Reset()
        {
            DesignerCanvas parentCanvas = Utility.GetDesignerCanvas(this);

            _resetInProgress = true;

            SimulationMode = false;
            FaultSearchMode = false;
            ScenarioMode = false;
            TimeMode = false;

            ResetState();

            // The block takes on the canvas lock state, so after a reset it is locked exactly when
            // its canvas is.
            IsLocked = parentCanvas.IsLocked;
            _resetInProgress = false;
        }

        public override void ResetState()
        {
            GraphicalState = GraphicalState.NotActive;
        }

        /// <summary>
        /// Requested states are ignored, so through this class an operator only ever takes
        /// NotActive, set by ResetState.
        /// </summary>
        public override void SetState(GraphicalState state)
        {
            // Do nothing
        }

        /// <summary>
        /// Brings the pin counts of the UI and the language item into line, then binds pins by
        /// index. Example: with 3 UI inputs and 2 language inputs, AddInputConnector is called
        /// once. With 2 UI inputs and 4 language inputs, two UI connectors are built from language
        /// connectors 0 and 1, and the binding loop then rebinds all four to language connectors 0
        /// to 3.
        /// </summary>
        public override void SaveUniqueLanguageManagerItem(IItem uniqueItem)
        {
            if (uniqueItem is IOperator operatorItem)
            {
                _uniqueItem = uniqueItem;

                //Delete or add next item.
                if (operatorItem.InputConnectors.Length < InputConnectors.Count)
                {
                    // Growing the language item relies on AddInputConnector lengthening its
                    // InputConnectors array, because the binding loop below indexes it up to the
                    // UI count.
                    int missingInputs = InputConnectors.Count - operatorItem.InputConnectors.Length;
                    for (int i = 0; i < missingInputs; i++)
                    {
                        operatorItem.AddInputConnector();
                    }
                }
                else if (operatorItem.InputConnectors.Length > InputConnectors.Count)
                {
                    int missingInputs = operatorItem.InputConnectors.Length - InputConnectors.Count;
                    for (int i = 0; i < missingInputs; i++)
                    {
                        InputConnectors.Add(new Connector(operatorItem.InputConnectors[i]) { ParentUiItem = this, Direction = IoDirection.In });
                    }
                }

                if (operatorItem.OutputConnectors.Length < OutputConnectors.Count)
                {
                    int missingOutputs = OutputConnectors.Count - operatorItem.OutputConnectors.Length;
                    for (int i = 0; i < missingOutputs; i++)
                    {
                        operatorItem.AddOutputConnector();
                    }
                }
                else if (operatorItem.OutputConnectors.Length > OutputConnectors.Count)
                {
                    int missingOutputs = operatorItem.OutputConnectors.Length - OutputConnectors.Count;
                    for (int i = 0; i < missingOutputs; i++)
                    {
                        OutputConnectors.Add(new Connector(operatorItem.OutputConnectors[i]) { ParentUiItem = this, Direction = IoDirection.Out });
                    }
                }

                //Fill in connectors for unique item.
                for (int i = 0; i < InputConnectors.Count; i++)
                {
                    // Binding by position: the i-th UI pin always refers to the i-th language pin
                    // after this loop, whatever it wrapped before.
                    InputConnectors[i].InterfaceConnector = _uniqueItem.InputConnectors[i];
                }

                for (int i = 0; i < OutputConnectors.Count; i++)
                {
                    OutputConnectors[i].InterfaceConnector = _uniqueItem.OutputConnectors[i];
                }
            }
            else
            {
                // Any item that is not an IOperator is logged as serious and rejected with
                // InvalidDataException, and no connectors are changed.
                LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent("Trying to construct an operator with the wrong language manager item.");
                throw new InvalidDataException("Trying to construct an operator with the wrong language manager item.");
            }
        }

        #region Public methods

        /// <summary>
        /// The template's pin menu items add a pin or remove an unconnected one (a locked scheme refuses).
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            foreach (var (name, direction, add) in new[] { ("PART_AddInputMenuItem", IoDirection.In, true), ("PART_RemoveInputMenuItem", IoDirection.In, false),
                                                           ("PART_AddOutputMenuItem", IoDirection.Out, true), ("PART_RemoveOutputMenuItem", IoDirection.Out, false) })
            {
                if (Template.FindName(name, this) is MenuItem menuItem)
                {
                    menuItem.Click += (sender, e) =>
                    {
                        if (IsLocked)
                        {
                            ParentDesignerCanvas?.TriggerIsLockedNotificationCenter();
                        }
                        else if (add)
                        {
                            AddConnector(direction);
                        }
                        else
                        {
                            RemoveUnusedConnector(direction);
                        }
                    };
                }
            }
        }

        /// <summary>
        /// Returns the first unconnected pin in the given direction, or else creates one if the
        /// count is below the maximum. Both paths push an AddConnector undo entry, including when
        /// an existing pin is reused. When neither works, a PinOutOfBounds notification is raised
        /// and null is returned.
        /// </summary>
        public virtual Connector GetUnusedConnector(IoDirection direction)
        {
            // We want to find Unused connector
            if (direction == IoDirection.In)
            {
                Connector inputConnector = InputConnectors.FirstOrDefault(c => c.IsConnected == false);

                // Return only if it was not null.
                if (inputConnector != null)
                {
                    AddOfConnectorToUndoStack(inputConnector);
                    return inputConnector;
                }

                // Because we did not find any unused connector, try to create new connector and return it.
                if (InputConnectors.Count < _maxInputConnectors)
                {
                    // The language item is asked first, so every new UI pin wraps a language
                    // connector. If it returns nothing, the UI list is unchanged and the
                    // maximum-reached notification below is raised.
                    if (LanguageItem?.AddInputConnector() is IConnector connLangItem)
                    {
                        inputConnector = new Connector(connLangItem) { ParentUiItem = this, Direction = direction };
                        InputConnectors.Add(inputConnector);

                        Project.Instance.HasUnsavedChanges = true;
                        AddOfConnectorToUndoStack(inputConnector);

                        return inputConnector;
                    }
                }
                // Reached both at the maximum and when the language item refuses; the OUTPUT
                // branch is then skipped and null is returned.
                TriggerNotificationEvent(TypeOfNotification.PinOutOfBounds, Utility.GetText("MaximumInputsReachedText"));

            }  // We want to find Unused connector
            if (direction == IoDirection.Out)
            {
                Connector outputConnector = OutputConnectors.FirstOrDefault(c => c.IsConnected == false);

                // Return only if it was not null.
                if (outputConnector != null)
                {
                    AddOfConnectorToUndoStack(outputConnector);
                    return outputConnector;
                }

                // Because we did not find any unused connector, try to create new connector and return it.
                if (OutputConnectors.Count < _maxOutputConnectors)
                {
                    if (LanguageItem?.AddOutputConnector() is IConnector connLangItem)
                    {
                        outputConnector = new Connector(connLangItem) { ParentUiItem = this, Direction = direction };
                        OutputConnectors.Add(outputConnector);

                        Project.Instance.HasUnsavedChanges = true;
                        AddOfConnectorToUndoStack(outputConnector);

                        return outputConnector;
                    }

                }
                TriggerNotificationEvent(TypeOfNotification.PinOutOfBounds, Utility.GetText("MaximumOutputsReachedText"));
            }

            return null;
        }

        /// <summary>
        /// Records the addition on the owning canvas's undo handler. The entry keeps both this
        /// operator and the connector.
        /// </summary>
        private void AddOfConnectorToUndoStack(Connector c)
        {
            var dc = Utility.GetDesignerCanvas(this);
            dc.UndoRedoHandler.AddUndoableItem(new UndoRedo.AddConnector(this, c));
        }

        private void RemoveOfConnectorToUndoStack(Connector c)
        {
            var dc = Utility.GetDesignerCanvas(this);
            dc.UndoRedoHandler.AddUndoableItem(new UndoRedo.RemoveConnector(this, c));
        }

        /// <summary>
        /// Unlike GetUnusedConnector, this always creates a new pin and never reuses an unconnected
        /// one. Example: with _maxOutputConnectors 4 and 4 outputs present, nothing is created, the
        /// notification is raised and null is returned.
        /// </summary>
        public virtual Connector AddConnector(IoDirection direction)
        {
            if (direction == IoDirection.Out)
            {
                if (OutputConnectors.Count < _maxOutputConnectors)
                {
                    if (LanguageItem?.AddOutputConnector() is IConnector connLangItem)
                    {
                        Connector newOutConnector = new Connector(connLangItem) { ParentUiItem = this, Direction = direction };
                        OutputConnectors.Add(newOutConnector);

                        Project.Instance.HasUnsavedChanges = true;
                        AddOfConnectorToUndoStack(newOutConnector);

                        return newOutConnector;
                    }
                }
                TriggerNotificationEvent(TypeOfNotification.PinOutOfBounds, Utility.GetText("MaximumOutputsReachedText"));
            }
            else if (direction == IoDirection.In)
            {

                if (InputConnectors.Count < _maxInputConnectors)
                {
                    if (LanguageItem?.AddInputConnector() is IConnector connLangItem)
                    {
                        Connector newInConnector = new Connector(connLangItem) { ParentUiItem = this, Direction = direction };
                        InputConnectors.Add(newInConnector);

                        Project.Instance.HasUnsavedChanges = true;
                        AddOfConnectorToUndoStack(newInConnector);

                        return newInConnector;
                    }
                }
                TriggerNotificationEvent(TypeOfNotification.PinOutOfBounds, Utility.GetText("MaximumInputsReachedText"));
            }

            return null;
        }

        /// <summary>
        /// Outputs are checked before inputs. A connector in neither list returns false with no
        /// notification. Example: with _minInputConnectors 2 and 2 inputs, the removal is refused
        /// with the minimum-reached notification.
        /// </summary>
        public virtual bool RemoveConnector(Connector c)
        {
            // For OutputConnectors
            if (OutputConnectors.Contains(c))
            {
                if (OutputConnectors.Count > _minOutputConnectors)
                {
                    // Comparing with true turns a missing language item (null) into a refusal. The
                    // UI list is changed only after the language item has removed its side.
                    if ((LanguageItem?.RemoveOutputConnector(c.InterfaceConnector)) == true)
                    {
                        bool isRemoved = OutputConnectors.Remove(c);

                        if (isRemoved)
                        {
                            Project.Instance.HasUnsavedChanges = true;
                            RemoveOfConnectorToUndoStack(c);

                        }

                        // A false result here means the language item already removed its
                        // connector but the UI list did not contain it; in that case no undo entry
                        // is recorded.
                        return isRemoved;
                    }
                }
                TriggerNotificationEvent(TypeOfNotification.PinOutOfBounds, Utility.GetText("MinimumOutputsReachedText"));
            }   // For InputConnectors
            else if (InputConnectors.Contains(c))
            {
                if (InputConnectors.Count > _minInputConnectors)
                {
                    if ((LanguageItem?.RemoveInputConnector(c.InterfaceConnector)) == true)
                    {
                        bool isRemoved = InputConnectors.Remove(c);

                        if (isRemoved)
                        {
                            Project.Instance.HasUnsavedChanges = true;
                            RemoveOfConnectorToUndoStack(c);

                        }

                        return isRemoved;
                    }
                }
                TriggerNotificationEvent(TypeOfNotification.PinOutOfBounds, Utility.GetText("MinimumInputsReachedText"));
            }
            return false;
        }

        /// <summary>
        /// For inputs, picks the first unconnected pin whose InputType is not in
        /// unremovableConnectorUsages; a null list allows any usage. For outputs, the first
        /// unconnected pin is taken without any usage filter.
        /// </summary>
        public virtual bool RemoveUnusedConnector(IoDirection direction, List<ConnectorUsage> unremovableConnectorUsages = null)
        {
            if (direction == IoDirection.In)
            {
                if (InputConnectors.Count > _minInputConnectors)
                {
                    Connector inputConnector = InputConnectors.FirstOrDefault(c => c.IsConnected == false && (unremovableConnectorUsages == null || !unremovableConnectorUsages.Contains(c.InputType)));

                    if (inputConnector != null)
                    {
                        if ((LanguageItem?.RemoveInputConnector(inputConnector.InterfaceConnector)) == true)
                        {
                            bool isRemoved = false;
                            if (InputConnectors.Remove(inputConnector))
                            {
                                isRemoved = true;
                                Project.Instance.HasUnsavedChanges = true;
                                RemoveOfConnectorToUndoStack(inputConnector);

                            }

                            return isRemoved;
                        }
                    }
                }
                // Also raised when the count is above the minimum but no pin qualifies. If the
                // language item refuses the removal, false is returned without a notification.
                TriggerNotificationEvent(TypeOfNotification.PinOutOfBounds, Utility.GetText("MinimumInputsReachedText"));
            }
            else if (direction == IoDirection.Out)
            {
                if (OutputConnectors.Count > _minOutputConnectors)
                {
                    Connector outputConnector = OutputConnectors.FirstOrDefault(c => c.IsConnected == false);

                    if (outputConnector != null)
                    {
                        bool removeResult = false;
                        if (LanguageItem?.RemoveOutputConnector(outputConnector.InterfaceConnector) == true)
                        {
                            if (OutputConnectors.Remove(outputConnector))
                            {

                                Project.Instance.HasUnsavedChanges = true;
                                removeResult = true;
                                RemoveOfConnectorToUndoStack(outputConnector);

                            }
                        }
                        return removeResult;
                    }
                }
                // Same rule for outputs: raised at the minimum or when every output is connected.
                TriggerNotificationEvent(TypeOfNotification.PinOutOfBounds, Utility.GetText("MinimumOutputsReachedText"));
            }

            return false;
        }

        #endregion Public methods
    }
}
