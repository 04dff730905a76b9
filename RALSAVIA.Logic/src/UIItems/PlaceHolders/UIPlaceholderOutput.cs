/*
 * Represents an output placeholder on the designer canvas: an element with one or more input
 * connectors, bound to a ToolBoxItemPlaceHolder, which the user can replace by dropping an unused
 * output signal onto it. It is built from a deserialized ISOutput or copied from another
 * placeholder. Each connector is paired by position with the toolbox item's interface input
 * connectors, and the element is placed at the stored position, with NaN becoming 0.
 * SaveUniqueLanguageManagerItem later repoints the connectors at the language item's connectors.
 * Positioning keeps ordinary outputs at or right of area 3, and keeps outputs inside a function
 * object 30 units from the right canvas edge.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Design;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Obvavia.Graph;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
using Ixrano.RALSAVIA.Logic.HelpClasses;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;
using Point = System.Windows.Point;

namespace Ixrano.RALSAVIA.Logic.UIItems.PlaceHolders
{

    /// <summary>
    /// UI representation for an output placeholder.
    /// </summary>
    public class UIPlaceholderOutput : UIItem
    {
        public UIPlaceholderOutput(ToolBoxItemPlaceHolder toolBoxItem, ISOutput deserializedOutput) : base(toolBoxItem)
        {

            Tag = deserializedOutput;
            ToolBoxItem = toolBoxItem;
            GeneratedId = toolBoxItem.GeneratedId;
            ID = toolBoxItem.Name;
            UniqueID = deserializedOutput.UniqueID;

            // Connectors are paired by position, so the toolbox item needs at least as many
            // interface input connectors as the record; e.g. a record with two connectors uses
            // interface connectors 0 and 1.
            List<ISConnector> inputConnectors = deserializedOutput.InputConnectors;
            int counter = 0;
            foreach (ISConnector inputConnector in inputConnectors)
            {
                InputConnectors.Add(new Connector(inputConnector)
                {
                    ParentUiItem = this,
                    InterfaceConnector = toolBoxItem.BicItem.InputConnectors[counter]
                });
                counter++;
            }

            // The user-defined name is copied from the record onto the toolbox item, not onto this
            // element.
            toolBoxItem.UserDefinedName = deserializedOutput.UserDefinedName;

            this.Left = deserializedOutput.Left;
            this.Top = deserializedOutput.Top;
            // A position that was never stored arrives as NaN; it becomes 0 so the Canvas attached
            // properties get a finite value.
            if (Double.IsNaN(Left))
            {
                Left = 0;
            }

            if (Double.IsNaN(Top))
            {
                Top = 0;
            }

            Canvas.SetLeft(this, Left);
            Canvas.SetTop(this, Top);


        }

        /// <summary>
        /// Init a new <see cref="UIPlaceholderOutput"/> using copy initializer
        /// </summary>
        /// <param name="uiPlaceholderOutput"><see cref="UIPlaceholderOutput"/> to base this object on</param>
        public UIPlaceholderOutput(UIPlaceholderOutput uiPlaceholderOutput) : base(uiPlaceholderOutput.ToolBoxItem)
        {
            ToolBoxItem = uiPlaceholderOutput.ToolBoxItem;
            ToolBoxItemPlaceHolder toolBoxItem = ToolBoxItem as ToolBoxItemPlaceHolder;
            // A copy needs a placeholder toolbox item for GeneratedId; any other kind falls
            // through to the exception below before any connector is created.
            if (toolBoxItem != null)
            {
                GeneratedId = toolBoxItem.GeneratedId;
                ID = toolBoxItem.Name;
                UniqueID = uiPlaceholderOutput.UniqueID;
                ObservableCollection<Connector> inputconnectors = uiPlaceholderOutput.InputConnectors;
                int counter = 0;
                // Each source connector is copied and bound by index to the toolbox item's
                // interface connector at the same position.
                foreach (Connector inputConnector in inputconnectors)
                {
                    InputConnectors.Add(new Connector(inputConnector)
                    {
                        ParentUiItem = this,
                        InterfaceConnector = ToolBoxItem.BicItem.InputConnectors[counter]
                    });

                    counter++;
                }
                ToolBoxItem.UserDefinedName = toolBoxItem.UserDefinedName;

                this.Left = uiPlaceholderOutput.Left;
                this.Top = uiPlaceholderOutput.Top;
                if (Double.IsNaN(Left))
                {
                    Left = 0;
                }

                if (Double.IsNaN(Top))
                {
                    Top = 0;
                }

                Canvas.SetLeft(this, Left);
                Canvas.SetTop(this, Top);


            }
            else
            {
                throw new ArgumentException("Cannot not instantiate UIPlaceHolderInput without a ToolBoxItemPlaceHolder");
            }
        }

        /// <summary>
        /// Set once from the placeholder toolbox item at construction; there is no setter.
        /// </summary>
        public int GeneratedId
        {
            get;
        }



        #region Overrides


        public override IItem GetItem()
        {
            return this.LanguageItem;
        }



        public override void Destroy()
        {
            // With no designer canvas found there is nothing to detach from, so it returns.
            DesignerCanvas canvas = Utility.GetDesignerCanvas(this);
            if (canvas == null)
            {
                return;
            }

            // The connections on every input connector are deleted before the language item is
            // removed from the schema.
            foreach (var inputConnector in InputConnectors)
            {
                canvas.ConnectionManager.DeleteConnection(inputConnector);
            }
            

            canvas.Schema.RemoveItem(GetItem());
        }

        public override void Reset()
        {
        }

        public override void ResetState()
        {
        }

        public override void SetState(GraphicalState state)
        {
        }

        public override void SaveUniqueLanguageManagerItem(IItem uniqueItem)
        {
            // Binds to the shared language item, then repoints connectors by position, replacing
            // the toolbox interface connectors set in the constructor.
            LanguageItem = uniqueItem;
            int counter = 0;
            // Walks the language item's connectors, so this element must already have at least as
            // many input connectors or the indexer throws.
            foreach (IConnector connector in uniqueItem.InputConnectors)
            {
                this.InputConnectors[counter].InterfaceConnector = connector;
                counter++;
            }
        }

        public override void SetPosition(Point position)
        {
            var parent = this.Parent as DesignerCanvas;

            if (parent != null)
            {
                this.Top = position.Y;
                this.Left = position.X;

                // Clamps apply in order, each later one overriding the earlier: left at least 0,
                // left at least the area 3 start for ordinary outputs, right edge at least 30
                // inside the canvas for function-object outputs, top at least 0, then the canvas
                // edges. Example: canvas width 600 and a 100 wide function-object output at X =
                // 520 gives 620 > 570, so left becomes 470.
                if (this.Left < 0)
                    this.Left = 0;

                // Keeps the requested left when it is already right of area 3, otherwise snaps to
                // the area start.
                if (!this.BelongsToFunctionObject)
                    this.Left = this.Left > parent.StartPositionForArea3 ? this.Left : parent.StartPositionForArea3;

                if (this.BelongsToFunctionObject && this.Left + this.ActualWidth > parent.ActualWidth - 30)
                    this.Left = parent.ActualWidth - this.ActualWidth - 30;

                if (this.Top < 0)
                    this.Top = 0;

                if (this.Left > parent.ActualWidth - this.ActualWidth)
                    this.Left = parent.ActualWidth - this.ActualWidth;

                if (this.Top > parent.ActualHeight - this.ActualHeight)
                    this.Top = parent.ActualHeight - this.ActualHeight;

                Canvas.SetLeft(this, this.Left);
                Canvas.SetTop(this, this.Top);
            }
        }

        /// <inheritdoc />
        public override void SetPositionAndAdjustCanvas(Point position)
        {
            var parent = this.Parent as DesignerCanvas;

            if (parent != null)
            {
                this.Top = position.Y;
                this.Left = position.X;

                if (this.Left < 0)
                    this.Left = 0;

                if (!this.BelongsToFunctionObject)
                    this.Left = this.Left > parent.StartPositionForArea3 ? this.Left : parent.StartPositionForArea3;

                if (this.BelongsToFunctionObject && this.Left + this.ActualWidth > parent.ActualWidth - 30)
                    this.Left = parent.ActualWidth - this.ActualWidth - 30;

                if (this.Top < 0)
                    this.Top = 0;

                // Unlike SetPosition, running past the right or bottom edge keeps the requested
                // position and asks the canvas to grow instead of clamping.
                if (this.Left > parent.ActualWidth - this.ActualWidth)
                    parent.AutoResizeCanvas();

                if (this.Top > parent.ActualHeight - this.ActualHeight)
                    parent.AutoResizeCanvas();

                Canvas.SetLeft(this, this.Left);
                Canvas.SetTop(this, this.Top);
            }
        }

        /// <inheritdoc />
        protected override void OnDragOver(DragEventArgs e)
        {
            // Refuses by default; only an unlocked placeholder that receives a matching output
            // switches the effect to Copy.
            e.Effects = DragDropEffects.None;

            if (ToolBoxItem.IsLocked)
                return;

            ToolBoxItem droppedItem = null;
            // The drag data is read under the ToolBoxItemOutput format, so only items dragged as
            // outputs are considered.
            if (e.Data.GetData(typeof(ToolBoxItemOutput)) is ToolBoxItem)
            {
                droppedItem = e.Data.GetData(typeof(ToolBoxItemOutput)) as ToolBoxItem;
            }
            if (droppedItem != null)
            {
                // Accepted kinds are Fos, UngradedOutput and FosPan, and the item must be unused
                // in the project and have an empty user-defined name.
                if (droppedItem.ItemType == ItemType.Fos || droppedItem.ItemType == ItemType.UngradedOutput ||
                    droppedItem.ItemType == ItemType.FosPan)
                {
                    if (!Project.Instance.ToolBoxItemStatusManager.GetIfItemIsUsed(droppedItem) &&
                        droppedItem.UserDefinedName == string.Empty)
                    {
                        e.Effects = DragDropEffects.Copy;
                        // Set here and cleared in OnDrop.
                        IsDropAllowed = true;
                    }
                }
            }

            e.Handled = true;
        }

        /// <inheritdoc />
        protected override void OnDrop(DragEventArgs e)
        {
            e.Effects = DragDropEffects.None;

            if (ToolBoxItem.IsLocked)
                return;

            ToolBoxItem droppedItem = null;
            if (e.Data.GetData(typeof(ToolBoxItemOutput)) is ToolBoxItem)
            {
                droppedItem = e.Data.GetData(typeof(ToolBoxItemOutput)) as ToolBoxItem;
            }
            if (droppedItem != null)
            {
                if (droppedItem.ItemType == ItemType.Fos || droppedItem.ItemType == ItemType.UngradedOutput ||
                    droppedItem.ItemType == ItemType.FosPan)
                {
                    // The drop applies the same checks as OnDragOver before anything changes.
                    if (!Project.Instance.ToolBoxItemStatusManager.GetIfItemIsUsed(droppedItem) &&
                        droppedItem.UserDefinedName == string.Empty)
                    {
                        e.Effects = DragDropEffects.Copy;
                        // The project swaps the placeholder toolbox item for the dropped one; this
                        // element itself is not changed here.
                        Project.Instance.ReplaceToolBoxItem(ToolBoxItem as ToolBoxItemPlaceHolder, droppedItem);
                    }
                }
            }

            // Drag flags are cleared whether or not the drop was accepted, but a locked
            // placeholder returns earlier and leaves them as they were.
            IsDragOver = false;
            IsDropAllowed = false;
            e.Handled = true;
        }
        #endregion
    }
}
