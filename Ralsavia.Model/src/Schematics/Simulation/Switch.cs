/*
 * Multiplexer gates: the analog Select value picks one of the Implied inputs through the Points
 * table, and Default is used when the value is not listed. The generic base finds the connectors
 * and makes the selection. The analog and digital subclasses copy the chosen connector's signal to
 * Output in UpdateSignals.
 */
using System;
using System.Linq;
using Ralsavia.Model.Design;
using Ralsavia.Model.Simulation;
using Ralsavia.Model.Simulation.Algorithms;

using ObvaviaGraph = Obvavia.Graph;
namespace Ralsavia.Model.Schematics.Simulation
{
    public abstract class Switch<TSignal> : Node, IGate where TSignal : ISignal
    {
        protected Switch(Guid uniqueId, Guid parentId, int[] points, SimulationWorkspace ws) :
            base(uniqueId, parentId, ws)
        {
            // Points[i] is the select value that routes Inputs[i]; the two arrays are matched by
            // position.
            Points = points;
            Select = GetInputConnectors(ConnectorUsage.Select).Cast<AnalogConnector>().SingleOrDefault();
            Default = GetInputConnectors(ConnectorUsage.Default).Cast<Connector<TSignal>>().SingleOrDefault();
            Inputs = GetInputConnectors(ConnectorUsage.Implied).Cast<Connector<TSignal>>().ToArray();
            Output = (Connector<TSignal>)OutputConnectors[0];
        }

        #region INode Implementation
        /// <inheritdoc />
        public GateType GateType => GateType.Switch;

        /// <inheritdoc />
        public string Name => GateType.ToString();

        /// <inheritdoc />
        public override string ToString() => Name;
        #endregion
        public Connector<TSignal>[] Inputs { get; }
        public AnalogConnector Select { get; }
        public Connector<TSignal> Default { get; }
        public Connector<TSignal> Output { get; }
        public int[] Points { get; }

        public Connector<TSignal> SelectOutput(SchemaState state)
        {
            // The Select value, converted to int, is matched against Points.
            int index = (int)state.GetSignal<AnalogSignal>(Select).Value;
            if (!Points.Contains(index)) return Default;
            // For example, Points {10, 20, 30} with a select of 20 gives index 1, so Inputs[1] is
            // chosen, while a select of 15 returns Default. If a point is listed twice, the first
            // match wins.
            return Inputs[Points.ToList().IndexOf(index)];
        }
    }

    public class AnalogSwitch : Switch<AnalogSignal>
    {
        public AnalogSwitch(Guid uniqueId, Guid parentId, int[] points, SimulationWorkspace ws) :
            base(uniqueId, parentId, points, ws)
        {
        }

        /// <summary>
        /// Copies the selected connector's signal to Output; this is the Default signal when no
        /// point matches.
        /// </summary>
        internal override void UpdateSignals(SchemaState state, VisitOrder visitOrder)
        {
            Connector<AnalogSignal> selected = SelectOutput(state);
            state.SetSignal(Output as AnalogConnector, state.GetSignal<AnalogSignal>(selected));
        }
    }

    public class DigitalSwitch : Switch<DigitalSignal>
    {
        public DigitalSwitch(Guid uniqueId, Guid parentId, int[] points, SimulationWorkspace ws) :
            base(uniqueId, parentId, points, ws)
        {
        }
        internal override void UpdateSignals(SchemaState state, VisitOrder visitOrder)
        {
            Connector<DigitalSignal> selected = SelectOutput(state);
            state.SetSignal(Output as DigitalConnector, state.GetSignal<DigitalSignal>(selected));
        }
    }
}
