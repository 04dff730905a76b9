/*
 * Simulation node for a function object that passes signals between its own bridge connectors and
 * their opposite connectors. The constructor looks up the nested schema and caches the input and
 * output bridge connectors. UpdateSignals copies values through the cached output bridges when the
 * visit order includes Input, and through the input bridges when it includes Output. Every copy
 * reads and writes through the SchemaState passed in, so the node itself holds no signal values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralsavia.Model.Simulation;
using Ralsavia.Model.Simulation.Algorithms;
using Ralsavia.Model.Workspaces.Simulation;

namespace Ralsavia.Model.Schematics.Simulation
{
    public class FunctionObject : Node, IFunctionObject
    {
        public FunctionObject(Guid uniqueId, Guid parentId, ushort identifier, SimulationWorkspace ws)
            : base(uniqueId, parentId, ws)
        {
            // Finds the schema whose ParentId is this node's id. That schema must already be in
            // the workspace: Schema stays null if none is found, and SingleOrDefault throws if
            // more than one matches.
            Schema = Workspace.Schematics.OfType<Schema>().SingleOrDefault(x => x.ParentId.Equals(UniqueId));
            Identifier = identifier;
            // The bridge lists are fixed here, and connectors that are not IBridgeConnector are
            // filtered out.
            InputBridgeConnectors = GetConnectors(SignalDirection.Input).OfType<IBridgeConnector>().ToArray();
            OutputBridgeConnectors = GetConnectors(SignalDirection.Output).OfType<IBridgeConnector>().ToArray();
        }

        /// <summary>Nested schema</summary>
        public ISchema Schema { get; }

        /// <summary>A unique identifier for this function object, <b>global to the workspace</b></summary>
        public ushort Identifier { get; }

        public IBridgeConnector[] InputBridgeConnectors { get; }
        public IBridgeConnector[] OutputBridgeConnectors { get; }

        #region Overrides of ISchematic

        internal override void UpdateSignals(SchemaState state, VisitOrder order)
        {
            if (order.HasFlag(VisitOrder.Input))
            {
                UpdateConnectors(state, OutputBridgeConnectors);
            }

            if (order.HasFlag(VisitOrder.Output))
            {
                UpdateConnectors(state, InputBridgeConnectors);
            }
        }

        private void UpdateConnectors(SchemaState state, IEnumerable<IBridgeConnector> connectors)
        {
            foreach (var connector in connectors)
            {
                // Bridge connectors that are neither the Digital nor the Analog class are skipped,
                // since the switch has no default.
                switch (connector)
                {
                    case DigitalBridgeConnector digital:
                        UpdateDigitalConnector(state, digital);
                        break;
                    case AnalogBridgeConnector analog:
                        UpdateAnalogConnector(state, analog);
                        break;
                }
            }
        }

        private void UpdateAnalogConnector(SchemaState state, AnalogBridgeConnector connector)
        {
            // An Output bridge takes its value from its opposite connector; an Input bridge pushes
            // its own value to the opposite connector.
            if (connector.Direction == SignalDirection.Output)
            {
                state.SetSignal(connector,
                    state.GetSignal(connector.OppositeConnector as AnalogConnector));
            }
            else
            {
                state.SetSignal(connector.OppositeConnector as AnalogConnector, state.GetSignal(connector));
            }
        }

        private void UpdateDigitalConnector(SchemaState state, DigitalBridgeConnector connector)
        {
            if (connector.Direction == SignalDirection.Output)
            {
                state.SetSignal(connector,
                    state.GetSignal(connector.OppositeConnector as DigitalConnector));
            }
            else
            {
                state.SetSignal(connector.OppositeConnector as DigitalConnector,
                    state.GetSignal(connector));
            }
        }

        #endregion

        
    }
}
