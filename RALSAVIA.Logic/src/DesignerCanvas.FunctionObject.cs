/*
 * Provides the editing surface inside a function block, a DesignerCanvas bound to one
 * UIFunctionObject. It places items once on first load, and it creates I/O and operator items by
 * looking up their language model definitions by name. Whenever connections are built, rebuilt
 * from saved data or cloned, it adds the block's inner boundary connectors to the candidate
 * connectors so that lines can end on them. Scheme name aliasing is handed to the canvas that
 * contains the block. Helpers move its items to a new schema and keep the toolbox items'
 * used-in-scheme records in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Obvavia.Graph;
using Obvavia.LanguageModel;
using Ixrano.RALSAVIA.Infrastructure.Resource.FunctionObject;
using Ixrano.RALSAVIA.Infrastructure.Resource.IO;
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
using Ixrano.RALSAVIA.Logic.UIItems;
using IConnection = Obvavia.Graph.IConnection;

namespace Ixrano.RALSAVIA.Logic
{
    public class FunctionObjectDesignerCanvas : DesignerCanvas
    {
        public FunctionObjectDesignerCanvas(UIFunctionObject uiFunction)
        {
            this.UIFunctionObject = uiFunction;
            // WPF can raise Loaded more than once for the same element, so OnLoaded uses
            // _hasLoaded to place items only the first time.
            this.Loaded += this.OnLoaded;
            this.SetDefaultAreaPositioning();
        }

        public UIFunctionObject UIFunctionObject { get; }

        private bool _hasLoaded;

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            if (!this._hasLoaded)
            {
                this.TraverseGraphAndPlaceItems();
            }

            this._hasLoaded = true;
        }

        public override void TraverseGraphAndPlaceItems()
        {
            // Layout is seeded from the outputs on this canvas plus the items that feed the
            // block's inner input connectors; the null checks drop unconnected connectors and
            // sources without a parent item.
            var nodesList = new List<UIItem>();
            nodesList.AddRange(this.Children.OfType<UIOutput>());
            nodesList.AddRange(
                this.UIFunctionObject.InnerInputConnectors.Select(item => this.ConnectionManager.GetConnection(item))
                    .Select(connection => connection?.Source)
                    .Where(sourceItem => sourceItem?.ParentUiItem != null).Select(sourceItem => sourceItem.ParentUiItem));
            this.TraverseGraphAndPlaceItems(nodesList);
        }

        public void SetDefaultAreaPositioning()
        {
            this.StartPositionForArea1 = 40;
            this.StartPositionForArea2 = 40;
            this.StartPositionForArea3 = 40;
        }

        public void SetConstructingAreaPositioning()
        {
            this.StartPositionForArea1 = 40;
            this.StartPositionForArea2 = 40;
            this.StartPositionForArea3 = 40;
        }

        public void UndoAll()
        {
            // Undoes until the handler reports nothing left, emptying the whole undo history of
            // this canvas.
            while (this.UndoRedoHandler.CanUndo())
            {
                this.UndoRedoHandler.Undo();
            }
        }

        public override void GenerateSchemeNameAlias()
        {
            // The inner surface has no alias of its own; the canvas that holds the function block
            // produces it.
            this.UIFunctionObject.ParentDesignerCanvas.GenerateSchemeNameAlias();
        }

        public UIItem CreateAndAddItem(IIoItem ioItem)
        {
            // Outputs are listed before inputs, so if a name occurred in both lists, First would
            // pick the output.
            List<IInputOutput> inputOutputs = new List<IInputOutput>();
            inputOutputs.AddRange(Project.Instance.LanguageManager.Database.GetAllOutputs());
            inputOutputs.AddRange(Project.Instance.LanguageManager.Database.GetAllInputs());

            var ralsaviaIo = Project.Instance.Product.ConfigurationPackage.GetRalsaviaIo(ioItem.RalsaviaIoRef);
            // The match ignores case, so a ScommId of "Abc" matches a definition named "ABC";
            // First throws InvalidOperationException when nothing matches.
            IInputOutput obj = inputOutputs.First(p => ralsaviaIo.Io.ScommId.ToLower().Equals(p.Name.ToLower()));

            var item = this.Schema.CreateAndAddItem(obj) as IInputOutput;

            // The project is validated after the language item is added and before the UI item is
            // created.
            Project.Instance.ValidateProject();

            UIItem createdUIItem = null;

            // An item that is neither IInput nor IOutput leaves createdUIItem null, and null is
            // returned.
            if (item is IInput)
            {
                createdUIItem = base.CreateAndAddItem(item as IInput);
            }
            else if (item is IOutput)
            {
                createdUIItem = base.CreateAndAddItem(item as IOutput);
            }

            // Only adding an output may regenerate the alias, and only while
            // SchemeNameChangeAllowed is set.
            if(createdUIItem is UIOutput && SchemeNameChangeAllowed)
            {
                this.GenerateSchemeNameAlias();
            }
            
            return createdUIItem;
        }

        public UIOperator CreateAndAddItem(IOperatorItem operatorItem)
        {
            List<IOperator> operators = new List<IOperator>();
            operators.AddRange(Project.Instance.LanguageManager.Database.GetAllOperators());

            // Operator lookup also ignores case, and First throws when no operator has the
            // referenced name.
            IOperator obj = operators.First(p => p.Name.ToLower() == operatorItem.OperatorRef.ToLower());

            var item = this.Schema.CreateAndAddItem(obj) as IOperator;

            Project.Instance.ValidateProject();

            return base.CreateAndAddItem(item);
        }

        public override void CreateAndAddConnections(ISLogicDiagram deserializedLogicDiagram, List<Connector> connectors)
        {
            // Extends the caller's list in place with the block's inner connectors before the base
            // resolves connection ends.
            connectors.AddRange(this.UIFunctionObject.InnerInputConnectors);
            connectors.AddRange(this.UIFunctionObject.InnerOutputConnectors);

            base.CreateAndAddConnections(deserializedLogicDiagram, connectors);
        }

        public override void CreateAndAddConnections(IConnection[] connections, List<Connector> connectors)
        {
            connectors.AddRange(this.UIFunctionObject.InnerInputConnectors);
            connectors.AddRange(this.UIFunctionObject.InnerOutputConnectors);

            base.CreateAndAddConnections(connections, connectors);
        }

        protected override void CloneAllConnections(DesignerCanvas designerCanvas, List<Connector> connectors)
        {
            // Cloned connections may also end on the inner connectors, so they are added here too.
            connectors.AddRange(this.UIFunctionObject.InnerInputConnectors);
            connectors.AddRange(this.UIFunctionObject.InnerOutputConnectors);

            base.CloneAllConnections(designerCanvas, connectors);
        }

        public void SaveUniqueLanguageManagerItem(Obvavia.LanguageModel.ISchema schema)
        {
            // Switches the canvas to the given schema, then recreates each child's language item
            // in it and passes the new item to that child.
            this.Schema = schema;

            foreach (var item in this.Children.OfType<UIItem>())
            {
                var newItem = schema.CreateAndAddItem(item.LanguageItem);
                item.SaveUniqueLanguageManagerItem(newItem);
            }

            // Connections are replayed only after every child has been moved, using each end's
            // InterfaceConnector.
            foreach (var connection in this.ConnectionManager.Connections)
            {
                this.Schema.Connect(connection.Source.InterfaceConnector, connection.Target.InterfaceConnector);
            }
        }

        public void AddUsedInSchemeToItems()
        {
            foreach (UIItem item in GetAllUIItems())
            {
                // Records this scheme and its alias on each item's toolbox entry;
                // RemoveUsedInSchemeFromItems undoes this by scheme name alone.
                item.ToolBoxItem.AddUsedInScheme(this.SchemaName, this.SchemaNameAlias);
            }
        }

        public void RemoveUsedInSchemeFromItems()
        {
            foreach (UIItem item in GetAllUIItems())
            {
                item.ToolBoxItem.RemoveUsedInScheme(this.SchemaName);
            }
        }
    }
}
