/*
 * Extends the graph schema with language-level views and factories. Typed arrays are filtered from
 * _items on each access, and the explicit ISchema members recast them to interfaces. The
 * CreateAndAdd methods build an item, replicate it into this schema and add the replica. For a
 * function object, the nested schema's item and connection events are forwarded, so listeners on
 * an outer schema hear about changes at any depth. Verify checks each verifiable item and marks
 * loops both through connection loops and through strongly connected components.
 */
using System.Linq;
using Obvavia.Database;
using Obvavia.Errors.Exceptions;
using Obvavia.Errors;
using Obvavia.Graph;
using Obvavia.LanguageModel.Operators;
using Obvavia.Utilities;

namespace Obvavia.LanguageModel
{
    //**********************************************************************

    internal class Schema : Obvavia.Graph.Schema, ISchema
    {
        //----------------------------------------------------------------------

        #region Explicit interface implementations to produce properties that
        // which implement ISchemaProperties

        IOperator[] ISchema.Operators
        {
            // Each ISchema property builds a new array on every call, so later changes to the
            // schema do not show up in an array already returned.
            get { return this.Operators.Cast<IOperator>().ToArray(); }
        }

        IInput[] ISchema.Inputs
        {
            get { return this.Inputs.Cast<IInput>().ToArray(); }
        }

        IOutput[] ISchema.Outputs
        {
            get { return this.Outputs.Cast<IOutput>().ToArray(); }
        }

        IFunctionObject[] ISchema.FunctionObjects
        {
            get { return this.FunctionObjects.Cast<IFunctionObject>().ToArray(); }
        }

        IPlaceholderLanguageItem[] ISchema.PlaceholderLanguageItems
        {
            get { return this.PlaceholderLanguageItems.Cast<IPlaceholderLanguageItem>().ToArray(); }
        }

        IConstant[] ISchema.Constants
        {
            get { return this.Constants.Cast<IConstant>().ToArray(); }
        }

        IInput[] ISchema.UniqueInputs
        {
            get { return this.UniqueInputs.Cast<IInput>().ToArray(); }
        }

        IOutput[] ISchema.UniqueOutputs
        {
            get { return this.UniqueOutputs.Cast<IOutput>().ToArray(); }
        }

        #endregion Explicit interface implementations

        #region Explicit interface implementations to produce functions which
        // create items to the schema and returns those as the interface

        IFunctionObject ISchema.CreateAndAddFunctionObject(FunctionObjectType objectType, ushort identifier)
        {
            return CreateAndAddFunctionObject(objectType, identifier);
        }

        IPlaceholderLanguageItem ISchema.CreateAndAddPlaceholderLanguageItem()
        {
            return CreateAndAddPlaceholderLanguageItem();
        }

        IConstant ISchema.CreateAndAddConstant(int value)
        {
            return this.CreateAndAddConstant(value);
        }
        #endregion Explicit interface implementations

        //------------------------------------------------------------------

        public Schema(object parent) : base(parent)
        {
            // Only a bodywork interface configuration or a function object may own a schema;
            // FunctionObject passes itself when it builds its nested schema.
            if (!(parent is IBodyworkInterfaceConfiguration
                  ||
                  parent is IFunctionObject))
            {
                throw new InternalErrorException(
                    "Tried to create a Schema that has a non-approved parent!");
            }
        }

        /// <summary>
        /// OfType also matches subclasses, so a Constant, which derives from Operator, appears in
        /// both Operators and Constants.
        /// </summary>
        public Operator[] Operators => _items.OfType<Operator>().ToArray();
        public Input[] Inputs => _items.OfType<Input>().ToArray();
        public Output[] Outputs => _items.OfType<Output>().ToArray();
        public FunctionObject[] FunctionObjects => _items.OfType<FunctionObject>().ToArray();

        public PlaceholderLanguageItem[] PlaceholderLanguageItems =>
            _items.OfType<PlaceholderLanguageItem>().ToArray();

        public Constant[] Constants => _items.OfType<Constant>().ToArray();

        /// <summary>
        /// Each function object's schema contributes its own LanguageErrors, which use this same
        /// override, so errors from schemas nested at any depth are included.
        /// </summary>
        public override BicLanguageError[] LanguageErrors =>
            base.LanguageErrors.Concat(FunctionObjects.SelectMany(functionObject => functionObject.Schema.LanguageErrors)).ToArray();

        /// <summary>
        /// Keeps the first input of each name in _items order: inputs named A, B, A give the first
        /// A and B.
        /// </summary>
        public Input[] UniqueInputs => Inputs.GroupBy(input => input.Name)
            .Select(inputGroup => inputGroup.First()).ToArray();

        public Output[] UniqueOutputs => Outputs.GroupBy(output => output.Name)
            .Select(outputGroup => outputGroup.First()).ToArray();

        public FunctionObject CreateAndAddFunctionObject(FunctionObjectType objectType, ushort identifier)
        {
            // The temporary FunctionObject only serves as a template; the replica, with its own
            // nested Schema, is the one added and returned.
            var newItem = new FunctionObject(objectType, identifier).ReplicateForSchema(this) as FunctionObject;
            _items.Add(newItem);

            var funObjSchema = newItem.Schema;
            // The handlers keep the original sender, so an outer schema re-raises nested events
            // naming the schema where they happened. Because each level subscribes to the one
            // below, events climb to the top.
            funObjSchema.ItemCreated += this.PropagateItemCreated;
            funObjSchema.ItemRemoved += this.PropagateItemRemoved;
            funObjSchema.ConnectionCreated += this.PropagateConnectionCreated;
            funObjSchema.ConnectionRemoved += this.PropagateConnectionRemoved;
            return newItem;
        }

        public PlaceholderLanguageItem CreateAndAddPlaceholderLanguageItem()
        {
            // As with function objects, the replica bound to this schema is added, not the
            // template.
            var newItem = new PlaceholderLanguageItem().ReplicateForSchema(this) as PlaceholderLanguageItem;
            _items.Add(newItem);
            return newItem;
        }

        public Constant CreateAndAddConstant(int value)
        {
            var newItem = new Constant(value).ReplicateForSchema(this) as Constant;
            _items.Add(newItem);
            return newItem;
        }

        public  void PropagateItemCreated(
            Obvavia.Graph.Schema sender,
            Item item)
        {
            SendItemCreatedEvent(sender, item);
        }

        public  void PropagateItemRemoved(
            Obvavia.Graph.Schema sender,
            Item item)
        {
           SendItemRemovedEvent(sender, item);
        }

        public  void PropagateConnectionCreated(
            Obvavia.Graph.Schema sender,
            Connector source,
            Connector destination)
        {
          SendConnectionCreatedEvent(sender, source, destination);
        }

        public  void PropagateConnectionRemoved(
            Obvavia.Graph.Schema sender,
            Connector source,
            Connector destination)
        {
            SendConnectionRemovedEvent(sender, source, destination);
        }

        public void RegisterForTopLevelConnectionCreated(ConnectionEventHandler eventHandler)
        {
            // Walks up through function objects to the schema whose parent is a
            // BodyworkInterfaceConfiguration and registers there. If a parent fits neither case,
            // or a function object's parent is not a Schema, nothing is registered.
            switch (this.Parent)
            {
                case BodyworkInterfaceConfiguration _:
                    this.ConnectionCreated += eventHandler;
                    break;
                case FunctionObject functionObject:
                    (functionObject.Parent as Schema)?.RegisterForTopLevelConnectionCreated(eventHandler);
                    break;
            }
        }

        public void RegisterForTopLevelConnectionRemoved(ConnectionEventHandler eventHandler)
        {
            // Same walk as RegisterForTopLevelConnectionCreated, for the removed event.
            switch (this.Parent)
            {
                case BodyworkInterfaceConfiguration _:
                    this.ConnectionRemoved += eventHandler;
                    break;
                case FunctionObject functionObject:
                    (functionObject.Parent as Schema)?.RegisterForTopLevelConnectionRemoved(eventHandler);
                    break;
            }
        }

        /// <summary>
        /// Items that do not implement IVerifiableItem are skipped, and item results are not
        /// combined; the outcome comes from this schema's HasErrors at the end.
        /// </summary>
        public bool Verify(Database.Database database, bool offlineUsage)
        {
            // verify everything
            foreach (var item in this.Items)
            {
                (item as IVerifiableItem)?.Verify(database, offlineUsage);
            }

            foreach (var connection in this.Connections)
            {
                foreach (var connectionInSameLoop in connection.GetConnectionsOfPureConnectionLoop())
                {
                    connectionInSameLoop.AddCommonLanguageError(
                        CommonBicLanguageErrorCodes.ObjectIsPartOfLoop,
                        "Connection is part of a loop");
                }
            }

            // check for loops
            var tarjansAlgorithm = new TarjansStronglyConnectedComponentsAlgorithm();
            // Items are the nodes; a component of two or more items means each of them can reach
            // the others through connections.
            var stronglyConnectedComponents = tarjansAlgorithm.FindStronglyConnectedComponents(this);

            foreach (var stronglyConnectedComponent in stronglyConnectedComponents)
            {
                // if the strongly connected component contains one element, there is no loop,
                // since the algorithm adds all items to their own strongly connect set.
                if (stronglyConnectedComponent.Count > 1)
                {
                    foreach (var itemInComponent in stronglyConnectedComponent)
                    {
                        // this item is part of a loop since it has more than one element in
                        // its strongly connected set
                        itemInComponent.AddCommonLanguageError(
                            CommonBicLanguageErrorCodes.ObjectIsPartOfLoop,
                            "Item is part of a loop");

                        foreach (var connector in itemInComponent.InputConnectors)
                        {
                            if (connector.IsConnected)
                            {
                                var connection = connector.ConnectedTo;
                                // Only connections whose source item is in the same component are
                                // marked. In a component {A, B} with A to B and B to A, an input
                                // of A fed from an item C outside it stays unmarked.
                                if (stronglyConnectedComponent.Contains(connection.Source.Parent))
                                {
                                    connection.AddCommonLanguageError(
                                        CommonBicLanguageErrorCodes.ObjectIsPartOfLoop,
                                        "Connection is part of a loop");
                                }
                            }
                        }
                    }
                }
            }

            return !HasErrors;
        }

        public override void ClearErrors()
        {
            // Errors are cleared on the schema, then on every item (function objects also clear
            // their nested schemas), then on every connection.
            base.ClearErrors();
            foreach (var item in this.Items)
            {
                item.ClearErrors();
            }
            foreach (var connection in this.Connections)
            {
                connection.ClearErrors();
            }
        }
    }
}
