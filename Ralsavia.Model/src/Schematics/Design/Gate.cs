/*
 * Design-time nodes that pair a wrapped graph node with a Definition template describing its
 * connector groups. Gate checks each add or remove against the template: the group must exist, be
 * editable and stay within its count range. It then changes the wrapped operator and, only if that
 * succeeds, registers or unregisters the Connector wrapper in the DesignWorkspace. The nested
 * Definition classes build group lists, for gates by operator type and for inputs and outputs from
 * their single connector.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralsavia.Model.Design;
using Obvavia.LanguageModel;

#nullable enable
namespace Ralsavia.Model.Schematics.Design
{
    public class Gate : BIC.BicGate
    {
        internal Gate(IOperator op, DesignWorkspace ws, Definition template) : base(op, ws)
        {
            this.Template = template;
        }

        public Definition Template { get; }

        /// <summary>
        /// Narrows the base Workspace to DesignWorkspace, which provides AddSchematic and
        /// RemoveSchematic.
        /// </summary>
        public new DesignWorkspace Workspace => (base.Workspace as DesignWorkspace)!;

        public Connector AddInputConnector(ConnectorUsage typeToAdd)
        {
            // The template group for this usage decides whether and how far inputs may grow; an
            // unknown usage fails before anything changes.
            var groupTemplate = this.Template.GetInputGroup(typeToAdd);

            if (groupTemplate == null)
            {
                throw new Exception($"Unknown connector type: {typeToAdd}");
            }

            if (!groupTemplate.CanAddConnectors)
            {
                throw new Exception($"Connector group {typeToAdd} not editable");
            }

            // The count compared is the node's whole input connector list, not only connectors of
            // this usage. Example: with MaxCount 255, a gate with 255 inputs throws, while one
            // with 254 gets one more.
            if (this.InputConnectors.Length >= groupTemplate.MaxCount)
            {
                throw new Exception("Maximum connector count already reached");
            }

            // The graph operator creates the connector; a null result is reported as a failure and
            // nothing is registered.
            if (!(this.BicInterface.AddInputConnector() is { } result))
            {
                throw new Exception("Connector could not be added");
            }

            // The new wrapper is registered so workspace lookups by UniqueId find it, and
            // AddSchematic's result is returned as the typed Connector.
            return this.Workspace.AddSchematic(new Connector(result, this.Workspace));
        }

        public Connector AddOutputConnector(ConnectorUsage typeToAdd)
        {
            // Mirrors AddInputConnector on the output side: it checks that the output group exists
            // and its MaxCount before asking the operator for a new connector.
            var groupTemplate = this.Template.GetOutputGroup(typeToAdd);

            if (groupTemplate == null)
            {
                throw new Exception($"Unknown connector type: {typeToAdd}");
            }

            if (this.OutputConnectors.Length >= groupTemplate.MaxCount)
            {
                throw new Exception("Maximum connector count already reached");
            }

            if (!(this.BicInterface.AddOutputConnector() is { } result))
            {
                throw new Exception("Connector could not be added");
            }

            return this.Workspace.AddSchematic(new Connector(result, this.Workspace));
        }

        public void RemoveInputConnector(ConnectorUsage typeToRemove)
        {
            var groupTemplate = this.Template.GetInputGroup(typeToRemove);

            if (groupTemplate == null)
            {
                throw new Exception($"Unknown connector type: {typeToRemove}");
            }

            if (!groupTemplate.CanAddConnectors)
            {
                throw new Exception($"Connector group {typeToRemove} not editable");
            }

            // Removal stops at MinCount. For example, an And gate with MinCount 2 and two inputs
            // throws here.
            if (this.InputConnectors.Length <= groupTemplate.MinCount)
            {
                throw new Exception("Minimum connector count already reached");
            }

            // Always removes the last input connector in list order. The cast expects the
            // workspace to hold a design Connector for it and throws InvalidCastException
            // otherwise.
            var connectorToRemove = (Connector)this.InputConnectors[this.InputConnectors.Length - 1];

            // The graph operator is changed first, and the wrapper is unregistered only after that
            // succeeds, so a refused removal leaves both sides unchanged.
            if (!this.BicInterface.RemoveInputConnector(connectorToRemove.BicInterface))
            {
                throw new Exception("Connector could not be removed");
            }

            this.Workspace.RemoveSchematic(connectorToRemove);
        }

        public void RemoveOutputConnector(ConnectorUsage typeToRemove)
        {
            var groupTemplate = this.Template.GetOutputGroup(typeToRemove);

            if (groupTemplate == null)
            {
                throw new Exception($"Unknown connector type: {typeToRemove}");
            }

            if (this.OutputConnectors.Length <= groupTemplate.MinCount)
            {
                throw new Exception("Minimum connector count already reached");
            }

            // As with inputs, the last output connector is the one removed, and it must be a
            // design Connector.
            var connectorToRemove = (Connector)this.OutputConnectors[this.OutputConnectors.Length - 1];

            if (!this.BicInterface.RemoveOutputConnector(connectorToRemove.BicInterface))
            {
                throw new Exception("Connector could not be removed");
            }

            this.Workspace.RemoveSchematic(connectorToRemove);
        }


        public class Definition : Node.Definition
        {
            /// <summary>
            /// The base receives the operator, its name and the connector groups derived from its
            /// operator type; the gate type is converted separately here.
            /// </summary>
            public Definition(IOperator op) : base(op, op.Name, GetConnectorGroups(op))
            {
                this.GateType = op.OperatorType.ConvertTo<GateType>();
            }

            public GateType GateType { get; }

            /// <summary>
            /// This is an iterator, so the switch runs again each time the sequence is enumerated.
            /// Operator types not listed yield no groups at all. The two trailing numbers of each
            /// group give its count range.
            /// </summary>
            private static IEnumerable<ConnectorGroup.Definition> GetConnectorGroups(IOperator x)
            {
                switch (x.OperatorType)
                {
                    case OperatorType.And:
                    case OperatorType.Or:
                        // And and Or take from 2 to 255 digital inputs, while their single output
                        // is fixed.
                        yield return new ConnectorGroup.Definition(ConnectorUsage.Implied, SignalDirection.Input, PossibleSignalType.Digital, 2, 255);
                        yield return new ConnectorGroup.Definition(ConnectorUsage.Implied, SignalDirection.Output, PossibleSignalType.Digital, 1, 1);
                        break;
                    case OperatorType.Not:
                    case OperatorType.Toggle:
                        yield return new ConnectorGroup.Definition(ConnectorUsage.Implied, SignalDirection.Input, PossibleSignalType.Digital, 1, 1);
                        yield return new ConnectorGroup.Definition(ConnectorUsage.Implied, SignalDirection.Output, PossibleSignalType.Digital, 1, 1);
                        break;
                    case OperatorType.Branch:
                        // Branch takes one input of any signal type and fans it out to between 1
                        // and 255 outputs.
                        yield return new ConnectorGroup.Definition(ConnectorUsage.Implied, SignalDirection.Input, PossibleSignalType.Any, 1, 1);
                        yield return new ConnectorGroup.Definition(ConnectorUsage.Implied, SignalDirection.Output, PossibleSignalType.Any, 1, 255);
                        break;
                    case OperatorType.Multiply:
                    case OperatorType.Divide:
                    case OperatorType.Add:
                    case OperatorType.Subtract:
                        // Arithmetic gates name their two operands Left and Right, each fixed at
                        // one analogue connector.
                        yield return new ConnectorGroup.Definition(ConnectorUsage.Left, SignalDirection.Input, PossibleSignalType.Analogue, 1, 1);
                        yield return new ConnectorGroup.Definition(ConnectorUsage.Right, SignalDirection.Input, PossibleSignalType.Analogue, 1, 1);
                        yield return new ConnectorGroup.Definition(ConnectorUsage.Implied, SignalDirection.Output, PossibleSignalType.Analogue, 1, 1);
                        break;
                    case OperatorType.EqualTo:
                    case OperatorType.NotEqualTo:
                    case OperatorType.LessThan:
                    case OperatorType.LessThanOrEqualTo:
                    case OperatorType.GreaterThan:
                    case OperatorType.GreaterThanOrEqualTo:
                        // Comparisons take analogue operands but produce a digital result.
                        yield return new ConnectorGroup.Definition(ConnectorUsage.Left, SignalDirection.Input, PossibleSignalType.Analogue, 1, 1);
                        yield return new ConnectorGroup.Definition(ConnectorUsage.Right, SignalDirection.Input, PossibleSignalType.Analogue, 1, 1);
                        yield return new ConnectorGroup.Definition(ConnectorUsage.Implied, SignalDirection.Output, PossibleSignalType.Digital, 1, 1);
                        break;
                    case OperatorType.StepwiseLinearConversion:
                        yield return new ConnectorGroup.Definition(ConnectorUsage.Implied, SignalDirection.Input, PossibleSignalType.Analogue, 1, 1);
                        yield return new ConnectorGroup.Definition(ConnectorUsage.Implied, SignalDirection.Output, PossibleSignalType.Analogue, 1, 1);
                        break;
                    case OperatorType.Constant:
                        // Constant has only an output group and no inputs.
                        yield return new ConnectorGroup.Definition(ConnectorUsage.Implied, SignalDirection.Output, PossibleSignalType.Analogue, 1, 1);
                        break;
                    case OperatorType.SetReset:
                        yield return new ConnectorGroup.Definition(ConnectorUsage.Set, SignalDirection.Input, PossibleSignalType.Digital, 1, 1);
                        yield return new ConnectorGroup.Definition(ConnectorUsage.Reset, SignalDirection.Input, PossibleSignalType.Digital, 1, 1);
                        yield return new ConnectorGroup.Definition(ConnectorUsage.Implied, SignalDirection.Output, PossibleSignalType.Digital, 1, 1);
                        break;
                    case OperatorType.Timer:
                    case OperatorType.OnDelayTimer: case OperatorType.OffDelayTimer:
                    case OperatorType.SampleAndHoldWithPersistent:
                        // Timers, delay timers and sample-and-hold take an Implied digital input
                        // plus a separate Time input.
                        yield return new ConnectorGroup.Definition(ConnectorUsage.Implied, SignalDirection.Input, PossibleSignalType.Digital, 1, 1);
                        yield return new ConnectorGroup.Definition(ConnectorUsage.Time, SignalDirection.Input, PossibleSignalType.Digital, 1, 1);
                        yield return new ConnectorGroup.Definition(ConnectorUsage.Implied, SignalDirection.Output, PossibleSignalType.Digital, 1, 1);
                        break;
                }
            }
        }
    }

    public class Input : BIC.BicInput
    {
        internal Input(Obvavia.LanguageModel.IInput input, DesignWorkspace ws, Definition template) : base(input, ws)
        {
            this.Template = template;
        }

        public Definition Template { get; }

        public class Definition : Node.Definition
        {
            /// <summary>
            /// The template holds one output group fixed at one connector. Its possible signal type
            /// is copied from the node's first output connector, and First() throws if the input
            /// node has none.
            /// </summary>
            internal Definition(Obvavia.LanguageModel.IInput input) : base(input, input.Name, new[]
            {
                new ConnectorGroup.Definition(ConnectorUsage.Implied, SignalDirection.Output, input.OutputConnectors.First().PossibleSignalType.ConvertTo<PossibleSignalType>(), 1, 1)
            })
            {
                this.InputType = input.InputType.ConvertTo<InputType>();
            }

            /// <summary>
            /// as gives null if the stored definition is not an input node; the ! only silences the
            /// warning.
            /// </summary>
            internal new Obvavia.LanguageModel.IInput BicDefinition => (base.BicDefinition as Obvavia.LanguageModel.IInput)!;

            public InputType InputType { get; }
        }
    }

    public class Output : BIC.BicOutput
    {
        internal Output(Obvavia.LanguageModel.IOutput output, DesignWorkspace ws, Definition template) : base(output, ws)
        {
            this.Template = template;
        }

        public Definition Template { get; }

        public class Definition : Node.Definition
        {
            /// <summary>
            /// Mirrors Input.Definition: one input group of exactly one connector, typed from the
            /// output node's first input connector. First() throws when the node has none.
            /// </summary>
            internal Definition(Obvavia.LanguageModel.IOutput output) : base(output, output.Name, new[]
            {
                new ConnectorGroup.Definition(ConnectorUsage.Implied, SignalDirection.Input, output.InputConnectors.First().PossibleSignalType.ConvertTo<PossibleSignalType>(), 1, 1)
            })
            {
                this.OutputType = output.OutputType.ConvertTo<OutputType>();
            }

            public OutputType OutputType { get; }
        }
    }


    /// <summary>
    /// Unlike BicConstant, this constant's Value is read from and written to the wrapped operator
    /// on every access.
    /// </summary>
    public class Constant : Gate, Schematics.IConstant
    {
        public Constant(Obvavia.LanguageModel.Operators.IConstant constant, DesignWorkspace ws, Definition template) : base(constant, ws, template)
        {
        }

        internal new Obvavia.LanguageModel.Operators.IConstant BicInterface => (base.BicInterface as Obvavia.LanguageModel.Operators.IConstant)!;

        public Ixrano.Units.Measure? Value
        {
            // Null when the first output connector has no unit; otherwise the operator's integer
            // value paired with that unit.
            get => this.OutputConnectors[0].Unit != null ? new Ixrano.Units.Measure(this.OutputConnectors[0].Unit!, this.BicInterface.Value) : null;
            set
            {
                // The unit is set on the output connector before the number, so the getter pairs
                // the new number with the new unit. The number comes from Measure's explicit int
                // conversion.
                this.BicInterface.SetUnitForOutputConnector(value!.Unit);

                this.BicInterface.Value = (int)value;
            }
        }
    }

    public class StatefulGate : Gate, Schematics.IStatefulGate
    {
        /// <summary>
        /// Unlike BicStatefulGate, which picks its unit by gate type, this unit is supplied by the
        /// caller and never changes.
        /// </summary>
        internal StatefulGate(Obvavia.LanguageModel.Operators.IOperatorWithState op, Ixrano.Units.Unit unit, DesignWorkspace ws, Definition template) : base(op, ws, template)
        {
            this.Unit = unit;
        }

        internal new Obvavia.LanguageModel.Operators.IOperatorWithState BicInterface => (base.BicInterface as Obvavia.LanguageModel.Operators.IOperatorWithState)!;

        /// <summary>
        /// The state identity pairs the operator's Id with the converted gate type.
        /// </summary>
        public StateId StateId => new StateId(this.BicInterface.Id, this.GateType);

        public Ixrano.Units.Unit Unit { get; }
    }
}
