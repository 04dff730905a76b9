/*
 * Decodes a recorded byte snapshot against the canvas schema into physical values keyed by item
 * UniqueId. It loads them into the simulation State as input signals and stateful operator states,
 * then shows the simulated result. The constructor decodes first because Initialize reads _values.
 * Any decode failure surfaces as InvalidSnapshotException with the original as inner exception. An
 * item whose value is missing from the snapshot also makes construction throw.
 */
using Ralsavia.Model.Schematics;
using Ralsavia.Model.Schematics.Simulation;
using Ralsavia.Model.Simulation;
using Obvavia.Snapshot;
using Ixrano.RALSAVIA.Logic.UIItems;
using Ixrano.Message;
using Ixrano.Units;
using Ixrano.Units.Interface;
using System;
using System.Collections.Generic;

namespace Ixrano.RALSAVIA.Logic
{
    public class SnapshotSimulation : Simulation
    {
        private readonly IReadOnlyDictionary<Guid, PhysicalValue> _values;

        internal SnapshotSimulation(Simulator simulator, DesignerCanvas canvas, byte[] snapshot) : base(simulator, canvas)
        {
            try
            {
                var decoder = new SchemaSnapshotDecoder();
                _values = decoder.Decode(snapshot, canvas.Schema);
            }
            catch (Exception ex)
            {
                throw new InvalidSnapshotException("Could not decode snapshot, see inner exception.", ex);
            }

            Initialize();
        }

        public void Show()
        {
            Simulator.Run(State);
            ShowScenario(GetCurrentScenario());
        }

        /// <summary>
        /// Loads each input and stateful operator from the snapshot, then sets every item and
        /// connection to fault search display mode.
        /// </summary>
        private void Initialize()
        {
            foreach (var uiItem in Canvas.GetAllUIItems())
            {
                switch (uiItem)
                {
                    case UIInput input:
                        UpdateInput(input);
                        break;

                    case UIOperatorWithAnalogState op:
                        UpdateAnalogState(op);
                        break;

                    case UIOperatorWithDigitalState op:
                        UpdateDigitalState(op);
                        break;

                    default:
                        break;
                }
                uiItem.SimulationMode = false;
                uiItem.FaultSearchMode = true;
                uiItem.ScenarioMode = false;
                uiItem.TimeMode = false;
            }

            foreach (var connection in Canvas.GetAllConnections())
            {
                connection.SimulationMode = false;
                connection.FaultSearchMode = true;
            }
        }

        protected override void UpdateInput(UIInput input)
        {
            // Every input must appear in the snapshot; a missing entry aborts construction.
            if (!_values.TryGetValue(input.LanguageItem.UniqueId, out var value))
            {
                throw new Exception($"Could not find state for input {input.LanguageItem.UniqueId}");
            }

            // The connector type in the simulator workspace decides the conversion: analog values
            // become a Measure, and digital ones use the lowest bit of the Int32 value, so 6 is
            // false and 7 is true.
            switch (Simulator.Workspace.GetSchematic<IConnector>(input.OutputConnectors[0].InterfaceConnector.UniqueId))
            {
                case AnalogConnector connector:
                    State.SetSignal(connector, GetValue(value, value.Unit));
                    break;

                case DigitalConnector connector:
                    State.SetSignal(connector, (value.TypedValue.AsInt32().Value & 1) == 1);
                    break;

                default:
                    break;
            }
        }

        protected override void UpdateDigitalState(UIOperatorWithDigitalState op)
        {
            if (!_values.TryGetValue(op.LanguageItem.UniqueId, out var value))
            {
                throw new Exception($"Could not find state for operator {op.LanguageItem.UniqueId}");
            }

            // Gates not found in the workspace are skipped without error.
            var gate = Simulator.Workspace.GetSchematic<StatefulGate<DigitalSignal>>(op.LanguageItem.UniqueId);
            if (gate != null)
            {
                State.SetState(gate, (value.TypedValue.AsInt32().Value & 1) == 1, false);
            }
        }

        protected override void UpdateAnalogState(UIOperatorWithAnalogState op)
        {
            switch (op)
            {
                // Constants are skipped before the lookup, so they need no snapshot entry.
                case UIConstant item:
                    return;
                default:
                    break;
            }

            if (!_values.TryGetValue(op.LanguageItem.UniqueId, out var value))
            {
                throw new Exception($"Could not find state for input {op.LanguageItem.UniqueId}");
            }

            var gate = Simulator.Workspace.GetSchematic<StatefulGate<AnalogSignal>>(op.LanguageItem.UniqueId);
            if (gate != null)
            {
                State.SetState(gate, GetValue(value, value.Unit), false);
            }
        }

        /// <summary>
        /// Scales the value by the unit's One, falling back to the project's dimensionless unit
        /// when no unit is given; for example, Int32 42 with no unit becomes 42 dimensionless.
        /// Types other than UInt32 and Int32 throw InvalidCastException naming the type.
        /// </summary>
        private Measure GetValue(PhysicalValue value, Unit unit)
        {
            switch (value.TypedValue.DataType)
            {
                case DataType.UInt32:
                    if (unit != null)
                    {
                        return unit.One * (Fraction)(int)value.TypedValue.AsUInt32().Value;
                    }
                    return Project.Instance.UnitSystem.Dimensionless.One * (Fraction)(int)value.TypedValue.AsUInt32().Value;

                case DataType.Int32:
                    if (unit != null)
                    {
                        return unit.One * (Fraction)value.TypedValue.AsInt32().Value;
                    }
                    return Project.Instance.UnitSystem.Dimensionless.One * (Fraction)value.TypedValue.AsInt32().Value;

                default:
                    throw new InvalidCastException(value.TypedValue.DataType.ToString());
            }
        }

    }
}
