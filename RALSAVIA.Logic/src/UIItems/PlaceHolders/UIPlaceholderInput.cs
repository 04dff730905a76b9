/*
 * Represents an input placeholder on the designer canvas: an element with one output connector,
 * bound to a ToolBoxItemPlaceHolder, which the user can replace by dropping an unused input signal
 * onto it. It is built either from a deserialized ISInput or as a copy of another placeholder.
 * Both paths take the id, name and generated id from the toolbox item, wire the connector to the
 * toolbox item's first interface connector, and place the element at the stored position, with NaN
 * becoming 0. SaveUniqueLanguageManagerItem later rebinds that connector to the language item's
 * own connector, and positioning keeps the element in the input area left of area 2.
 */
using System;
using System.ComponentModel.Design;
using System.Windows;
using System.Windows.Controls;
using Obvavia.Graph;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
using Ixrano.RALSAVIA.Logic.HelpClasses;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;
using Point = System.Windows.Point;

namespace Ixrano.RALSAVIA.Logic.UIItems.PlaceHolders
{
    public class UIPlaceholderInput : UIItem
    {
        /// <summary>
        /// Room kept for the output connector drawn beside the element; the position clamps
        /// subtract it so the connector stays out of area 2.
        /// </summary>
        private double _connectorWidth = 16;

        /// <summary>
        /// Init an new <see cref="UIPlaceholderInput"/>  using a ISInput.
        /// </summary>
        /// <param name="toolBoxItem">THe <see cref="ToolBoxItemPlaceHolder"/> that generated the <see cref="UIItem"/>.</param>
        /// <param name="deserializedItem">Deserialized <see cref="ISInput"/> with the metadata for the input</param>
        public UIPlaceholderInput(ToolBoxItemPlaceHolder toolBoxItem, ISInput deserializedItem) : base(toolBoxItem)
        {
            // The deserialized record is kept in Tag; the connector, name and position below are
            // read from it.
            Tag = deserializedItem;
            ToolBoxItem = toolBoxItem;
            GeneratedId = toolBoxItem.GeneratedId;
            ID = toolBoxItem.Name;
            UniqueID = deserializedItem.UniqueID;
            // Only the first output connector of the record is used, so the record needs at least
            // one or the indexer throws.
            ISConnector outputConnector = deserializedItem.OutputConnectors[0];
            OutputConnectors.Add(new Connector(outputConnector)
            {
                ParentUiItem = this,
                InterfaceConnector = toolBoxItem.BicItem.OutputConnectors[0]
            });

            // The user-defined name is copied from the record onto the toolbox item, not onto this
            // element.
            toolBoxItem.UserDefinedName = deserializedItem.UserDefinedName;

            this.Left = deserializedItem.Left;
            this.Top = deserializedItem.Top;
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
        /// Init a new <see cref="UIPlaceholderInput"/> using copy initalizer
        /// </summary>
        /// <param name="uiPlaceholderInput">Input plase holder to base new UiPlaceHolderInput on</param>
        public UIPlaceholderInput(UIPlaceholderInput uiPlaceholderInput) : base(uiPlaceholderInput.ToolBoxItem)
        {
            ToolBoxItem = uiPlaceholderInput.ToolBoxItem;
            ToolBoxItemPlaceHolder toolBoxItem = ToolBoxItem as ToolBoxItemPlaceHolder;

            // A copy needs a placeholder toolbox item because GeneratedId comes only from it; any
            // other kind throws before a connector is created.
            if (toolBoxItem == null)
            {
                throw new ArgumentException(
                    "Cannot not instantiate UIPlaceHolderInput without a ToolBoxItemPlaceHolder");
            }
            GeneratedId = (ToolBoxItem as ToolBoxItemPlaceHolder).GeneratedId;
            ID = ToolBoxItem.Name;
            UniqueID = uiPlaceholderInput.UniqueID;
            Connector outputConnector = uiPlaceholderInput.OutputConnectors[0];
            OutputConnectors.Add(new Connector(outputConnector)
            {
                ParentUiItem = this,
                InterfaceConnector = ToolBoxItem.BicItem.OutputConnectors[0]
            });

            ToolBoxItem.UserDefinedName = toolBoxItem.UserDefinedName;


            this.Left = uiPlaceholderInput.Left;
            this.Top = uiPlaceholderInput.Top;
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
        /// Set once from the placeholder toolbox item at construction; there is no setter.
        /// </summary>
        public int GeneratedId { get; }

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
            // The single output connection is deleted before the language item is removed from the
            // schema.
            canvas.ConnectionManager.DeleteConnection(this.OutputConnectors[0]);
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
            // Binds to the shared language item and points the output connector at that item's
            // first output connector, replacing the toolbox interface connector set by the
            // constructor.
            LanguageItem = uniqueItem;
            OutputConnectors[0].InterfaceConnector = LanguageItem.OutputConnectors[0];
        }


        public override void SetPosition(Point position)
        {
            // Nothing moves unless the element sits directly in a DesignerCanvas.
            var parent = this.Parent as DesignerCanvas;

            if (parent != null)
            {
                this.Top = position.Y;
                this.Left = position.X;

                // Clamps apply in order, each later one overriding the earlier: top at least 0,
                // left at most the area 2 start minus the width and connector room, left at least
                // the area 1 start, then the right and bottom canvas edges. Example: area 2 at 300
                // and width 80 give a maximum left of 300 - 96 = 204, so a drop at X = 250 lands
                // at 204.
                if (this.Top < 0)
                    this.Top = 0;

                if (this.Left > ((parent.StartPositionForArea2) - (this.ActualWidth + this._connectorWidth)))
                    this.Left = ((parent.StartPositionForArea2) - (this.ActualWidth + this._connectorWidth));

                if (this.Left < parent.StartPositionForArea1)
                    this.Left = parent.StartPositionForArea1;

                if (this.Left > parent.ActualWidth - this.ActualWidth)
                    this.Left = parent.ActualWidth - this.ActualWidth;

                if (this.Top > parent.ActualHeight - this.ActualHeight)
                    this.Top = parent.ActualHeight - this.ActualHeight;

                Canvas.SetTop(this, this.Top);
                Canvas.SetLeft(this, this.Left);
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

                if (this.Top < 0)
                    this.Top = 0;

                if (this.Left > ((parent.StartPositionForArea2) - (this.ActualWidth + this._connectorWidth)))
                    this.Left = ((parent.StartPositionForArea2) - (this.ActualWidth + this._connectorWidth));

                if (this.Left < parent.StartPositionForArea1)
                    this.Left = parent.StartPositionForArea1;

                // Unlike SetPosition, running past the right or bottom edge keeps the requested
                // position and asks the canvas to grow instead of clamping.
                if (this.Left > parent.ActualWidth - this.ActualWidth)
                    parent.AutoResizeCanvas();

                if (this.Top > parent.ActualHeight - this.ActualHeight)
                    parent.AutoResizeCanvas();

                Canvas.SetTop(this, this.Top);
                Canvas.SetLeft(this, this.Left);
            }
        }


        /// <inheritdoc />
        protected override void OnDragOver(DragEventArgs e)
        {
            // Refuses by default; only an unlocked placeholder that receives a matching input
            // switches the effect to Copy.
            e.Effects = DragDropEffects.None;

            if (ToolBoxItem.IsLocked)
                return;

            ToolBoxItem droppedItem = null;
            // The drag data is read under the ToolBoxItemInput format, so only items dragged as
            // inputs are considered.
            if (e.Data.GetData(typeof(ToolBoxItemInput)) is ToolBoxItem)
            {
                droppedItem = e.Data.GetData(typeof(ToolBoxItemInput)) as ToolBoxItem;
            }
            if (droppedItem != null)
            {
                // Accepted kinds are Rollcage, RollcagePan and UngradedInput, and the item must be
                // unused in the project and have an empty user-defined name.
                if (droppedItem.ItemType == ItemType.Rollcage || droppedItem.ItemType == ItemType.RollcagePan ||
                    droppedItem.ItemType == ItemType.UngradedInput)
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
            if (e.Data.GetData(typeof(ToolBoxItemInput)) is ToolBoxItem)
            {
                droppedItem = e.Data.GetData(typeof(ToolBoxItemInput)) as ToolBoxItem;
            }
            if (droppedItem != null)
            {
                if (droppedItem.ItemType == ItemType.Rollcage || droppedItem.ItemType == ItemType.RollcagePan ||
                    droppedItem.ItemType == ItemType.UngradedInput)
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
