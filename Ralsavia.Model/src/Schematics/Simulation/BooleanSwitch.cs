using System;
using System.Linq;

using Ralsavia.Model.Simulation;
using Ralsavia.Model.Simulation.Algorithms;

namespace Ralsavia.Model.Schematics.Simulation
{
    /// <summary>Switches the output between two analog input values (TrueCase and FalseCase) based on the signal state of the Select-connector (true or false)</summary>
    public class BooleanSwitch : Node, IGate
    {
        /// <summary>Constructs the BooleanSwitch instance</summary>
        /// <param name="uniqueId">The id of this object</param>
        /// <param name="parentId">The id of this objects parent</param>
        /// <param name="ws">The workspace containing this object</param>
        public BooleanSwitch(Guid uniqueId, Guid parentId, Ralsavia.Model.Simulation.SimulationWorkspace ws) : base(uniqueId, parentId, ws)
        {
            Select = GetInputConnectors(ConnectorUsage.Select).Cast<DigitalConnector>().SingleOrDefault();
            TrueCase = GetInputConnectors(ConnectorUsage.TrueCase).Cast<AnalogConnector>().SingleOrDefault();
            FalseCase = GetInputConnectors(ConnectorUsage.FalseCase).Cast<AnalogConnector>().SingleOrDefault();

            Output = (AnalogConnector)OutputConnectors[0];
        }

        /// <summary>Gets the type of gate this object is</summary>
        public GateType GateType => GateType.BooleanSwitch;

        /// <summary>Gets the name of this gate type</summary>
        public string Name => GateType.ToString();

        /// <summary>Gets a string describing this gate type</summary>
        /// <returns></returns>
        public override string ToString() => Name;

        /// <summary>Gets the digital connector used in selecting which answer is selected</summary>
        public DigitalConnector Select { get; }

        /// <summary>Gets the analog connector used in supplying the TrueCase input value</summary>
        public AnalogConnector TrueCase { get; }

        /// <summary>Gets the analog connector used in supplying the FalseCase input value</summary>
        public AnalogConnector FalseCase { get; }

        /// <summary>Gets the output connector expressing the answer</summary>
        public Connector Output { get; }

        internal override void UpdateSignals(SchemaState state, VisitOrder order)
        {
            if (state.GetSignal<DigitalSignal>(Select).Value)
                state.SetSignal(Output as AnalogConnector, state.GetSignal<AnalogSignal>(TrueCase).Value);
            else
                state.SetSignal(Output as AnalogConnector, state.GetSignal<AnalogSignal>(FalseCase).Value);
        }
    }
}
