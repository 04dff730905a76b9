/*
 * Analog sample-and-hold gate. On a rising flank of the digital Sample input it copies the analog
 * Input to Output and stores that value as the gate's state; otherwise it keeps the held value.
 * Until a state exists, or while Output has no signal, the Default input seeds both Output and the
 * state. All reads and writes go through the SchemaState passed to UpdateState.
 */
using System;
using System.Linq;
using Ralsavia.Model.Simulation;
using Ralsavia.Model.Simulation.Algorithms;
using Ixrano.Units;


namespace Ralsavia.Model.Schematics.Simulation
{
    public class AnalogSampleAndHold : AnalogStatefulGate
    {
        public AnalogSampleAndHold(Guid uniqueId, Guid parentId, StateId stateId, Unit unit, SimulationWorkspace ws) :
            base(uniqueId, parentId, stateId, unit, ws)
        {
            // SingleOrDefault leaves a connector null when the node has no input of that usage,
            // and throws if it has more than one.
            Input = GetInputConnectors(ConnectorUsage.Implied).Cast<AnalogConnector>().SingleOrDefault();
            Sample = GetInputConnectors(ConnectorUsage.Sample).Cast<DigitalConnector>().SingleOrDefault();
            Default = GetInputConnectors(ConnectorUsage.Default).Cast<AnalogConnector>().SingleOrDefault();
            Output = (AnalogConnector)OutputConnectors[0];
        }

        public AnalogConnector Input { get; }
        public DigitalConnector Sample { get; }
        public AnalogConnector Default { get; }
        public AnalogConnector Output { get; }

        /// <inheritdoc />
        public override GateType GateType => GateType.SampleAndHoldWithPersistent;

        /// <inheritdoc />
        public override string Name => GateType.ToString();

        protected override void UpdateState(SchemaState state)
        {
            AnalogSignal current = state.GetState<AnalogSignal>(this);

            if (current == null) // no state yet
            {
                state.SetSignal(Output, state.GetSignal<AnalogSignal>(Default));
                state.SetState(this, state.GetSignal<AnalogSignal>(Default), false);
                return;

            }
            else if (state.GetSignal<AnalogSignal>(Output) == null)
            {
                state.SetSignal(Output, state.GetSignal<AnalogSignal>(Default));
                state.SetState(this, state.GetSignal<AnalogSignal>(Default), false);
                return;
            }
            else if (current.Value.ToBase().Value.CompareTo(state.GetSignal<AnalogSignal>(Output).Value.ToBase().Value) == 0)
            {
                if (state.GetSignal<DigitalSignal>(Sample).Flank > 0)
                {
                    state.SetSignal(Output, state.GetSignal<AnalogSignal>(Input));
                    state.SetState(this, state.GetSignal<AnalogSignal>(Input), false);

                    return;
                }
                else
                {
                    // No rising flank, so the current Output is stored again as the state.
                    state.SetState(this, state.GetSignal<AnalogSignal>(Output), false);
                    return;
                }

            }
            else
            {
                // Output differs from the stored value, so the held value is written back to
                // Output and the state is left unchanged.
                state.SetSignal(Output, current);
            }
        }

    }
}
