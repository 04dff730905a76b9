/*
 * Models a function block connector as a linked pair: the outer connector seen on the diagram that
 * contains the block, and an inner counterpart of the opposite direction seen on the editing
 * surface inside the block. The public constructors build the outer end, either fresh, from
 * deserialized data or as a copy, and Initialize then creates the inner end through the private
 * constructor so both ends point at each other. Id and GraphicalState changes on either end are
 * mirrored onto the other. Each graphical state change asks the owning UIFunctionObject to
 * recheck: CheckStatesInner for an outer change, CheckStates for an inner one.
 */
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
using Ixrano.RALSAVIA.Logic.UIItems;
using Obvavia.Graph;
using Obvavia.LanguageModel;

namespace Ixrano.RALSAVIA.Logic
{
    public sealed class FunctionObjectConnector : Connector
    {
        internal FunctionObjectConnector(IConnector functionObjectConnector, IoDirection direction, string name, UIItem parent)
        {
            this.Initialize(name, functionObjectConnector, direction, parent);
        }

        internal FunctionObjectConnector(IConnector functionObjectConnector, ISConnector deserializedConnector, IoDirection direction, UIItem parent)
        {
            // Reads name, id and direction first, because Initialize uses this.Name and copies
            // this.Id onto the inner counterpart; the opposite connector does not exist yet, so
            // setting Id here touches only this connector.
            this.CreateElementFromXml(deserializedConnector);
            this.Initialize(this.Name, functionObjectConnector, direction, parent);
        }

        internal FunctionObjectConnector(IConnector functionObjectConnector, FunctionObjectConnector connector, UIItem parent)
        {
            this.NamePresentation = connector.NamePresentation;

            // clone id
            this.Id = connector.Id;

            // The copy keeps the source's id, so the new pair shares the id of the connector it
            // was cloned from.
            this.Initialize(connector.Name, functionObjectConnector, connector.Direction, parent);
        }

        private void Initialize(string name, IConnector functionObjectConnector, IoDirection direction, UIItem parent)
        {
            this.Name = name;
            this.Direction = direction;
            this.InterfaceConnector = functionObjectConnector;
            this.ParentUiItem = parent;
            // Connectors built through the public constructors are always the Outside end; only
            // the private constructor yields Inside ones.
            this.Location = FunctionConnectorLocation.Outside;

            // An Input outside becomes an Output inside and the reverse, paired with the language
            // model's own opposite connector. The initializer's Id assignment runs the Id setter
            // on the inner connector, which writes the same id straight back into this one's
            // field. A direction other than Input or Output leaves OppositeConnector null.
            if (this.Direction == IoDirection.In)
            {
                this.OppositeConnector = new FunctionObjectConnector(functionObjectConnector.OppositeConnector, IoDirection.Out, name, parent, this) { Id = this.Id };
            }

            if (this.Direction == IoDirection.Out)
            {
                this.OppositeConnector = new FunctionObjectConnector(functionObjectConnector.OppositeConnector, IoDirection.In, name, parent, this) { Id = this.Id };
            }
        }

        /// <summary>
        /// Builds only the inner end; it takes the outer connector as its opposite and does not
        /// call Initialize, so no further pair is created.
        /// </summary>
        private FunctionObjectConnector(IConnector connector, IoDirection direction, string name, UIItem parent, FunctionObjectConnector oppositeConnector)
        {
            this.Direction = direction;
            this.InterfaceConnector = connector;
            this.Name = name;
            this.ParentUiItem = parent;
            this.Location = FunctionConnectorLocation.Inside;
            this.OppositeConnector = oppositeConnector;
        }

        /// <summary>
        /// Writes the backing field rather than the property, so the opposite's setter does not
        /// run; otherwise it would mirror the state back here endlessly and trigger its own
        /// recheck.
        /// </summary>
        private void SetGraphicalStateOnOppositeConnector(GraphicalState state)
        {
            if (this.OppositeConnector != null)
            {
                this.OppositeConnector._graphicalState = state;
            }
        }

        /// <summary>
        /// Uses the same direct field write, keeping both ids equal without recursing through the
        /// two Id setters.
        /// </summary>
        private void SetIdOnOppositeConnector(string id)
        {
            if (this.OppositeConnector != null)
            {
                this.OppositeConnector._id = id;
            }
        }

        public FunctionObjectConnector OppositeConnector { get; private set; }

        public FunctionConnectorLocation Location { get; private set; }

        public override string Id
        {
            get { return base.Id; }
            set
            {
                base.Id = value;
                this.SetIdOnOppositeConnector(value);
            }
        }

        public override GraphicalState GraphicalState
        {
            get
            {
                return this._graphicalState;
            }

            set
            {
                this._graphicalState = value;

                this.SetGraphicalStateOnOppositeConnector(this._graphicalState);

                // Only a parent that is a UIFunctionObject is asked to recheck; any other parent
                // just gets the new state.
                var functionObject = this.ParentUiItem as UIFunctionObject;
                if (functionObject != null)
                {
                    if (this.Location == FunctionConnectorLocation.Outside)
                    {
                        functionObject.CheckStatesInner();
                    }

                    if (this.Location == FunctionConnectorLocation.Inside)
                    {
                        functionObject.CheckStates();
                    }
                }
            }
        }

        private void CreateElementFromXml(ISConnector deserializedConnector)
        {
            this.Name = deserializedConnector.Name;
            this.NamePresentation = this.Name;
            this.Id = deserializedConnector.ID;
            this.Direction = deserializedConnector.Direction;
        }
    }
}
