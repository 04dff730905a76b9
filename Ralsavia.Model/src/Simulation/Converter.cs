/*
 * Builds the simulation model from a workspace's schematics, one override per schematic kind. Each
 * override returns a new object bound to TargetWorkspace that keeps the source's UniqueId and
 * parent id. Connectors, inputs, outputs, branches, delays, sample-and-holds and switches choose
 * an analog or digital class from a connector's SignalType, where Analogue, Instrument and
 * Potentiometer all count as analog. Gates choose their class by GateType. Any unmapped signal or
 * gate type throws. ConvertConnection resolves nodes and connectors that are already in the target
 * workspace, so those must be converted before connections.
 */
namespace Ralsavia.Model.Simulation
{
    using System;
    using System.Linq;
    using Schematics;
    using Schematics.Simulation;

    /// <summary>
    /// Holds no state beyond the two workspaces. Each override reads the given schematic's
    /// interfaces, plus the target workspace in ConvertConnection and through FunctionObject's
    /// constructor.
    /// </summary>
    internal class Converter : SchemaConverter<SimulationWorkspace>
    {
        /// <summary>
        /// Unlike the design converter, the source may be any workspace, since no override here
        /// looks at it.
        /// </summary>
        public Converter(Ralsavia.Model.Workspace sourceWorkspace, SimulationWorkspace targetWorkspace) : base(sourceWorkspace, targetWorkspace)
        {
        }

        public override ISchema ConvertSchema(ISchema schema)
        {
            // Keeps the source id; Parent?.UniqueId gives a null parent id for a top-level schema.
            return new Schema(schema.UniqueId, schema.Parent?.UniqueId, this.TargetWorkspace);
        }

        public override IConnector ConvertConnector(IConnector connector)
        {
            // Bridge connectors also carry their opposite connector's id. Analog variants carry
            // the connector's Unit while digital ones take none. Every branch dereferences Parent,
            // so a connector without a parent throws.
            if (connector is IBridgeConnector bridgeConnector)
            {
                return connector.SignalType switch
                {
                    SignalType.Analogue or SignalType.Instrument or SignalType.Potentiometer =>
                        new AnalogBridgeConnector(connector.UniqueId, connector.Parent.UniqueId, bridgeConnector.OppositeConnector.UniqueId, connector.Usage, connector.Direction, connector.PossibleSignalType, connector.Unit, this.TargetWorkspace),
                    SignalType.Digital =>
                        new DigitalBridgeConnector(connector.UniqueId, connector.Parent.UniqueId, bridgeConnector.OppositeConnector.UniqueId, connector.Usage, connector.Direction, connector.PossibleSignalType, this.TargetWorkspace),
                    _ =>
                        throw new Exception($"Unknown signal type '{connector.SignalType}' on connector {connector.UniqueId}"),
                };
            }

            // Plain connectors use the same signal-type mapping, just without an opposite id.
            return connector.SignalType switch
            {
                SignalType.Analogue or SignalType.Instrument or SignalType.Potentiometer =>
                    new AnalogConnector(connector.UniqueId, connector.Parent.UniqueId, connector.Usage, connector.Direction, connector.PossibleSignalType, connector.Unit, this.TargetWorkspace),
                SignalType.Digital =>
                    new DigitalConnector(connector.UniqueId, connector.Parent.UniqueId, connector.Usage, connector.Direction, connector.PossibleSignalType, this.TargetWorkspace),
                _ =>
                    throw new Exception($"Unknown signal type '{connector.SignalType}' on connector {connector.UniqueId}"),
            };
        }

        public override IInput ConvertInput(IInput input)
        {
            // The first Implied output connector chooses the class; for example, an
            // Instrument-typed one gives AnalogInput. An input with no Implied output connector
            // throws on the index.
            var outputConnector = input.GetOutputConnectors(ConnectorUsage.Implied);
            return outputConnector[0].SignalType switch
            {
                SignalType.Analogue or SignalType.Instrument or SignalType.Potentiometer =>
                    new AnalogInput(input.UniqueId, input.Parent.UniqueId, input.Name, input.InputType, this.TargetWorkspace),
                SignalType.Digital =>
                    new DigitalInput(input.UniqueId, input.Parent.UniqueId, input.Name, input.InputType, this.TargetWorkspace),
                _ =>
                    throw new Exception($"Unknown signal type '{outputConnector[0].SignalType}' on input {input.Name}"),
            };
        }

        public override IOutput ConvertOutput(IOutput output)
        {
            // Any output whose input-connector count is not exactly one, such as zero or three,
            // becomes a PWMOutput without its signal type being checked.
            if (output.InputConnectors.Length != 1)
            {
                return new PWMOutput(output.UniqueId, output.Parent.UniqueId, output.Name, output.OutputType, this.TargetWorkspace);
            }
            // With exactly one input connector, the first Implied input connector decides between
            // analog and digital.
            var inputConnectors = output.GetInputConnectors(ConnectorUsage.Implied);
            return inputConnectors[0].SignalType switch
            {
                SignalType.Analogue or SignalType.Instrument or SignalType.Potentiometer =>
                    new AnalogOutput(output.UniqueId, output.Parent.UniqueId, output.Name, output.OutputType, this.TargetWorkspace),
                SignalType.Digital =>
                    new DigitalOutput(output.UniqueId, output.Parent.UniqueId, output.Name, output.OutputType, this.TargetWorkspace),
                _ =>
                    throw new Exception($"Unknown output type {inputConnectors[0].SignalType}"),
            };
        }

        public override IConnection ConvertConnection(IConnection connection)
        {
            // The source connector's signal type chooses the signal class. Both nodes and both
            // connectors are fetched from the target workspace by id, and the target connector is
            // looked up with the same connector class as the source; for example, a Potentiometer
            // source makes both lookups AnalogConnector.
            return connection.Source.SignalType switch
            {
                SignalType.Analogue or SignalType.Instrument or SignalType.Potentiometer =>
                    new Connection<AnalogSignal>(
                        connection.UniqueId,
                        connection.Parent.UniqueId,
                        this.TargetWorkspace.GetSchematic<Node>(connection.SourceNode.UniqueId),
                        this.TargetWorkspace.GetSchematic<AnalogConnector>(connection.Source.UniqueId),
                        this.TargetWorkspace.GetSchematic<Node>(connection.TargetNode.UniqueId),
                        this.TargetWorkspace.GetSchematic<AnalogConnector>(connection.Target.UniqueId)
                    ),
                SignalType.Digital =>
                    new Connection<DigitalSignal>(
                        connection.UniqueId,
                        connection.Parent.UniqueId,
                        this.TargetWorkspace.GetSchematic<Node>(connection.SourceNode.UniqueId),
                        this.TargetWorkspace.GetSchematic<DigitalConnector>(connection.Source.UniqueId),
                        this.TargetWorkspace.GetSchematic<Node>(connection.TargetNode.UniqueId),
                        this.TargetWorkspace.GetSchematic<DigitalConnector>(connection.Target.UniqueId)
                    ),
                _ =>
                    throw new Exception($"Unknown signal type '{connection.Source.SignalType}' on connection {connection.UniqueId}"),
            };
        }

        public override IStatefulGate ConvertStateFuleGate(IStatefulGate gate)
        {
            // Delay and SampleAndHoldWithPersistent go to helpers that look at the signal type.
            // The persistent SetReset and Toggle kinds reuse the plain classes with a trailing
            // true, and the pulse generator and the three timer kinds receive the gate's Unit.
            // GateType values not listed here throw.
            return gate.GateType switch
            {
                GateType.Delay => this.GetDelay(gate),
                GateType.SampleAndHoldWithPersistent => this.GetSampleAndHold(gate),
                GateType.PulseGenerator => new PulseGenerator(gate.UniqueId, gate.Parent.UniqueId, gate.StateId, gate.Unit, this.TargetWorkspace),
                GateType.SetReset => new SetReset(gate.UniqueId, gate.Parent.UniqueId, gate.StateId, this.TargetWorkspace),
                GateType.SetResetWithPersistent => new SetReset(gate.UniqueId, gate.Parent.UniqueId, gate.StateId, this.TargetWorkspace, true),
                GateType.Toggle => new Toggle(gate.UniqueId, gate.Parent.UniqueId, gate.StateId, this.TargetWorkspace),
                GateType.ToggleWithPersistent => new Toggle(gate.UniqueId, gate.Parent.UniqueId, gate.StateId, this.TargetWorkspace, true),
                GateType.Timer => new Timer(gate.UniqueId, gate.Parent.UniqueId, gate.StateId, gate.Unit, this.TargetWorkspace),
                GateType.OnDelayTimer => new OnDelayTimer(gate.UniqueId, gate.Parent.UniqueId, gate.StateId, gate.Unit, this.TargetWorkspace),
                GateType.OffDelayTimer => new OffDelayTimer(gate.UniqueId, gate.Parent.UniqueId, gate.StateId, gate.Unit, this.TargetWorkspace),
                GateType.PushButtonWithPersistent => new PushButton(gate.UniqueId, gate.Parent.UniqueId, gate.StateId, this.TargetWorkspace, true),
                _ =>
                    throw new Exception($"Unknown gate type '{gate.GateType}'"),
            };
        }

        public override IGate ConvertGate(IGate gate)
        {
            // Most gate types map one-to-one. Branch and Switch choose analog or digital through
            // helpers, and StepwiseLinearConversion passes the conversion of an
            // IAnalogToAnalogConversion, or null when the gate is not one.
            return gate.GateType switch
            {
                GateType.Add => new Add(gate.UniqueId, gate.Parent.UniqueId, this.TargetWorkspace),
                GateType.Multiply => new Multiply(gate.UniqueId, gate.Parent.UniqueId, this.TargetWorkspace),
                GateType.Subtract => new Subtract(gate.UniqueId, gate.Parent.UniqueId, this.TargetWorkspace),
                GateType.Divide => new Divide(gate.UniqueId, gate.Parent.UniqueId, this.TargetWorkspace),
                GateType.And => new And(gate.UniqueId, gate.Parent.UniqueId, this.TargetWorkspace),
                GateType.Or => new Or(gate.UniqueId, gate.Parent.UniqueId, this.TargetWorkspace),
                GateType.Not => new Not(gate.UniqueId, gate.Parent.UniqueId, this.TargetWorkspace),
                GateType.Branch => this.GetBranch(gate),
                GateType.EqualTo => new EqualTo(gate.UniqueId, gate.Parent.UniqueId, this.TargetWorkspace),
                GateType.NotEqualTo => new NotEqualTo(gate.UniqueId, gate.Parent.UniqueId, this.TargetWorkspace),
                GateType.GreaterThan => new GreaterThan(gate.UniqueId, gate.Parent.UniqueId, this.TargetWorkspace),
                GateType.GreaterThanOrEqualTo => new GreaterThanOrEqualTo(gate.UniqueId, gate.Parent.UniqueId, this.TargetWorkspace),
                GateType.LessThan => new LessThan(gate.UniqueId, gate.Parent.UniqueId, this.TargetWorkspace),
                GateType.LessThanOrEqualTo => new LessThanOrEqualTo(gate.UniqueId, gate.Parent.UniqueId, this.TargetWorkspace),
                GateType.Switch => this.GetSwitch(gate),
                GateType.BooleanSwitch => new BooleanSwitch(gate.UniqueId, gate.Parent.UniqueId, this.TargetWorkspace),
                GateType.UnitScaling => new UnitScaling(gate.UniqueId, gate.Parent.UniqueId, this.TargetWorkspace),
                GateType.StepwiseLinearConversion => new StepwiseLinearConverter(gate.UniqueId, gate.Parent.UniqueId, (gate as IAnalogToAnalogConversion)?.Conversion, this.TargetWorkspace),
                _ =>
                    throw new Exception($"Unknown gate type '{gate.GateType}'"),
            };
        }

        public override IConstant ConvertConstant(IConstant constant)
        {
            // The constant's Value is passed through unchanged, and the Constant node writes it on
            // every update.
            return new Constant(constant.UniqueId, constant.Parent.UniqueId, constant.Value, this.TargetWorkspace);
        }

        public override IFunctionObject ConvertFunctionObject(IFunctionObject function)
        {
            // FunctionObject's constructor searches the target workspace for a schema whose
            // ParentId equals this id, so the nested schema must be converted first for Schema to
            // be set.
            return new FunctionObject(function.UniqueId, function.Parent.UniqueId, function.Identifier, this.TargetWorkspace);
        }

        public override IInternalVariableGetSet ConvertInternalVariableGetSet(IInternalVariableGetSet internalVariable)
        {
            // Having any output connector marks a get node; for example, one output gives
            // InternalVariableGetSignal, while zero outputs give a set node.
            if (internalVariable.OutputConnectors.Length > 0)
            {
                return new InternalVariableGetSignal(internalVariable.UniqueId, internalVariable.Parent.UniqueId, internalVariable.SignalIdentifier, internalVariable.PresentationName, this.TargetWorkspace);
            }
            // Both get and set nodes take the signal identifier and presentation name unchanged.
            return new InternalVariableSetSignal(internalVariable.UniqueId, internalVariable.Parent.UniqueId, internalVariable.SignalIdentifier, internalVariable.PresentationName, this.TargetWorkspace);
        }

        private IGate GetBranch(IGate gate)
        {
            // Only the first Implied input decides, and a branch with none throws on the index.
            var inputConnectors = gate.GetInputConnectors(ConnectorUsage.Implied);
            return inputConnectors[0].SignalType switch
            {
                SignalType.Analogue or SignalType.Instrument or SignalType.Potentiometer =>
                    new AnalogBranch(gate.UniqueId, gate.Parent.UniqueId, this.TargetWorkspace),
                SignalType.Digital =>
                    new DigitalBranch(gate.UniqueId, gate.Parent.UniqueId, this.TargetWorkspace),
                _ =>
                    throw new Exception($"Unknown signal type '{inputConnectors[0].SignalType}' on gate {gate.UniqueId}"),
            };
        }

        private IStatefulGate GetDelay(IStatefulGate gate)
        {
            // Only the analog delay receives the gate's Unit.
            var inputConnectors = gate.GetInputConnectors(ConnectorUsage.Implied);
            return inputConnectors[0].SignalType switch
            {
                SignalType.Analogue or SignalType.Instrument or SignalType.Potentiometer =>
                    new AnalogDelay(gate.UniqueId, gate.Parent.UniqueId, gate.StateId, gate.Unit, this.TargetWorkspace),
                SignalType.Digital =>
                    new DigitalDelay(gate.UniqueId, gate.Parent.UniqueId, gate.StateId, this.TargetWorkspace),
                _ =>
                    throw new Exception($"Unknown signal type '{inputConnectors[0].SignalType}' on gate {gate.UniqueId}"),
            };
        }

        private IStatefulGate GetSampleAndHold(IStatefulGate gate)
        {
            var inputConnectors = gate.GetInputConnectors(ConnectorUsage.Implied);
            // As with delays, only the analog variant receives the Unit.
            return inputConnectors[0].SignalType switch
            {
                SignalType.Analogue or SignalType.Instrument or SignalType.Potentiometer =>
                    new AnalogSampleAndHold(gate.UniqueId, gate.Parent.UniqueId, gate.StateId, gate.Unit, this.TargetWorkspace),
                SignalType.Digital =>
                    new DigitalSampleAndHold(gate.UniqueId, gate.Parent.UniqueId, gate.StateId, this.TargetWorkspace),
                _ =>
                    throw new Exception($"Unknown signal type '{inputConnectors[0].SignalType}' on gate {gate.UniqueId}"),
            };
        }

        private IGate GetSwitch(IGate gate)
        {
            // Union keeps order and drops duplicates, so the first Implied input decides when
            // there is one, and otherwise the first Default input. With neither, the index throws.
            IConnector[] inputConnectors = gate.GetInputConnectors(ConnectorUsage.Implied).Union(gate.GetInputConnectors(ConnectorUsage.Default)).ToArray();
            return inputConnectors[0].SignalType switch
            {
                SignalType.Analogue or SignalType.Instrument or SignalType.Potentiometer =>
                    new AnalogSwitch(gate.UniqueId, gate.Parent.UniqueId, (gate as ISelection)?.Points, this.TargetWorkspace),
                SignalType.Digital =>
                    new DigitalSwitch(gate.UniqueId, gate.Parent.UniqueId, (gate as ISelection)?.Points, this.TargetWorkspace),
                _ =>
                    throw new Exception($"Unknown signal type '{inputConnectors[0].SignalType}' on gate {gate.UniqueId}"),
            };
        }
    }
}
