/*
 * Digital sample-and-hold gate. On a rising flank of Sample, the Input value goes to Output;
 * otherwise the held value stays. Unlike the analog gate, UpdateState receives the stored value as
 * current and returns a value instead of calling SetState itself. Default seeds Output and the
 * returned value when there is no stored value or no Output signal yet.
 */
using System.Linq;
using Ralsavia.Model.Simulation;
using Ralsavia.Model.Simulation.Algorithms;

namespace Ralsavia.Model.Schematics.Simulation
{
    public class DigitalSampleAndHold : DigitalStatefulGate
    {
        public DigitalSampleAndHold(System.Guid uniqueId, System.Guid parentId, StateId stateId, SimulationWorkspace ws) :
            base(uniqueId, parentId, stateId, ws)
        {
            Input = GetInputConnectors(ConnectorUsage.Implied).Cast<DigitalConnector>().SingleOrDefault();
            Sample = GetInputConnectors(ConnectorUsage.Sample).Cast<DigitalConnector>().SingleOrDefault();
            Default = GetInputConnectors(ConnectorUsage.Default).Cast<DigitalConnector>().SingleOrDefault();
            Output = (DigitalConnector)OutputConnectors[0];
        }

        public DigitalConnector Input { get; }
        public DigitalConnector Sample { get; }
        public DigitalConnector Default { get; }
        public DigitalConnector Output { get; }

        /// <inheritdoc />
        public override GateType GateType => GateType.DigitalSampleAndHold;

        /// <inheritdoc />
        public override string Name => GateType.ToString();

        protected override bool UpdateState(DigitalSignal current, SchemaState state)
        {
            // No stored value yet, so Default seeds both Output and the result.
            if (current == null)
            {
                state.SetSignal(Output, state.GetSignal<DigitalSignal>(Default));
                return state.GetSignal<DigitalSignal>(Default);
            }
            else if (state.GetSignal<DigitalSignal>(Output) == null)
            {
                state.SetSignal(Output, state.GetSignal<DigitalSignal>(Default));
                return state.GetSignal<DigitalSignal>(Default);
            }
            else if (current.Value == state.GetSignal<DigitalSignal>(Output).Value)
            {
                // Here the stored value equals Output. For example, with stored true and Output
                // true, a rising Sample returns Input, while a steady Sample returns true.
                if (state.GetSignal<DigitalSignal>(Sample).Flank > 0)
                {
                    state.SetSignal(Output, state.GetSignal<DigitalSignal>(Input));
                    return state.GetSignal<DigitalSignal>(Input);
                }
                else
                {
                    return state.GetSignal<DigitalSignal>(Output);
                }

            }
            else
            {
                // Output has moved away from the stored value, so the stored value is written back
                // to Output and returned.
                state.SetSignal(Output, current);
                return current;
            }
        }

    }
}
