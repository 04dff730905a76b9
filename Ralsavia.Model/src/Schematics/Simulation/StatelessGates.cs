/*
 * Gates whose outputs are computed only from the current input signals in each simulation step,
 * with no state carried between updates. Subtract, Divide and the comparisons read a left and a
 * right analog connector. Add and Multiply fold over every input connector, and the branches copy
 * one input to all outputs. Each gate reads inputs through SchemaState.GetSignal and writes its
 * result with SetSignal in UpdateSignals, and ToString returns the gate type name.
 */
using System;
using System.Linq;
using Ralsavia.Model.Simulation;
using Ralsavia.Model.Simulation.Algorithms;
using Ralsavia.Model.Workspaces.Simulation;
using Ixrano.Units;

namespace Ralsavia.Model.Schematics.Simulation
{
    /// <summary>
    /// Base for two-operand analog gates; the operands are found by connector usage rather than by
    /// position.
    /// </summary>
    public abstract class ArithSubDiv : Node
    {
        public ArithSubDiv(Guid uniqueId, Guid parentId, SimulationWorkspace ws)
            : base(uniqueId, parentId, ws)
        {
            // SingleOrDefault leaves X null when no input has Left usage and throws if more than
            // one does; the same holds for Y and Right.
            X = GetInputConnectors(ConnectorUsage.Left).Cast<AnalogConnector>().SingleOrDefault();
            Y = GetInputConnectors(ConnectorUsage.Right).Cast<AnalogConnector>().SingleOrDefault();
            Output = (AnalogConnector)OutputConnectors[0];
        }

        /// <summary>The left side input connector</summary>
        public AnalogConnector X { get; }

        /// <summary>The right side input connector</summary>
        public AnalogConnector Y { get; }

        /// <summary>
        /// Analog output that receives the result, taken from the first output connector.
        /// </summary>
        public AnalogConnector Output { get; }
    }

    public class Divide : ArithSubDiv, IGate
    {
        public Divide(Guid uniqueId, Guid parentId, SimulationWorkspace ws)
            : base(uniqueId, parentId, ws)
        {
        }

        #region Overrides of Gate

        internal override void UpdateSignals(SchemaState state, VisitOrder order)
        {
            state.SetSignal(Output, GetUpdate(state.GetSignal(X), state.GetSignal(Y)));
        }

        /// <summary>
        /// The quotient keeps its unit, but its value is cast to int, dropping any fraction: a
        /// quotient of 3.75 becomes 3 and -3.75 becomes -3.
        /// </summary>
        private Measure GetUpdate(Measure x, Measure y)
        {
            var res = x / y;
            return new Measure(res.Unit, (int)res.Value);
        }

        public string Name => GateType.ToString();

        #endregion

        #region Implementation of IGate

        /// <summary>
        /// Name and ToString both derive from this value, so a Divide prints as its GateType name.
        /// </summary>
        public GateType GateType => GateType.Divide;

        #endregion

       
        public override string ToString()
        {
            return Name;
        }
    }

    public class Subtract : ArithSubDiv, IGate
    {
        public Subtract(Guid uniqueId, Guid parentId, SimulationWorkspace ws)
            : base(uniqueId, parentId, ws)
        {
        }

        #region Overrides of Gate

        internal override void UpdateSignals(SchemaState state, VisitOrder order)
        {
            state.SetSignal(Output, GetUpdate(state.GetSignal(X), state.GetSignal(Y)));
        }

        /// <summary>
        /// Unlike Divide and Multiply, the difference is returned exactly as the Measure operator
        /// produces it, without an int cast.
        /// </summary>
        private Measure GetUpdate(Measure x, Measure y)
        {
            return x - y;
        }

        public string Name => GateType.ToString();

        #endregion

        #region Implementation of IGate

        public GateType GateType => GateType.Subtract;

        #endregion

        

        public override string ToString()
        {
            return Name;
        }
    }

    

    /// <summary>
    /// Base for gates that fold over any number of analog inputs, taken in the order of
    /// InputConnectors; the cast fails unless every input connector is analog.
    /// </summary>
    public abstract class ArithAddMul : Node
    {
        public ArithAddMul(Guid uniqueId, Guid parentId, SimulationWorkspace ws)
            : base(uniqueId, parentId, ws)
        {
            Inputs = InputConnectors.Cast<AnalogConnector>().ToArray();
            Output = (AnalogConnector)OutputConnectors[0];
        }

        /// <summary>The input connectors (more than two)</summary>
        public AnalogConnector[] Inputs { get; }

        public AnalogConnector Output { get; }
    }

    public class Add : ArithAddMul, IGate
    {
        public Add(Guid uniqueId, Guid parentId, SimulationWorkspace ws)
            : base(uniqueId, parentId, ws)
        {
        }

        #region Overrides of Gate

        /// <summary>
        /// Inputs[0] seeds the fold, so at least one input connector is required; with a single
        /// input, the output equals it.
        /// </summary>
        internal override void UpdateSignals(SchemaState state, VisitOrder order)
        {
            state.SetSignal(Output, GetUpdate(
                state.GetSignal(Inputs[0]),
                Inputs.Skip(1).Select(x => state.GetSignal(x).Value)
            ));
        }

        private Measure GetUpdate(Measure first, System.Collections.Generic.IEnumerable<Measure> theRest)
        {
            // Sums left to right: inputs 2, 3 and 4 give (2 + 3) + 4 = 9.
            return theRest.Aggregate(first, (sum, x) => sum + x);
        }

        public string Name => GateType.ToString();

        #endregion

        #region Implementation of IGate

        public GateType GateType => GateType.Add;

        #endregion

       
        public override string ToString()
        {
            return Name;
        }
    }

    public class Multiply : ArithAddMul, IGate
    {
        public Multiply(Guid uniqueId, Guid parentId, SimulationWorkspace ws)
            : base(uniqueId, parentId, ws)
        {
        }

        #region Overrides of Gate

        internal override void UpdateSignals(SchemaState state, VisitOrder order)
        {
            // Seeded the same way as Add: the first input starts the fold, and the rest are read
            // as their Measure values.
            state.SetSignal(Output, GetUpdate(
                state.GetSignal(Inputs[0]),
                Inputs.Skip(1).Select(x => state.GetSignal(x).Value)
            ));
        }

        private Measure GetUpdate(Measure first, System.Collections.Generic.IEnumerable<Measure> theRest)
        {
            // The product is built left to right, like Add's sum, then passed through an int cast
            // and rewrapped in the product's unit; inputs 2, 3 and 4 give (2 × 3) × 4 = 24.
            var res = theRest.Aggregate(first, (sum, x) => sum * x);
            return new Measure(res.Unit, (int) res);
        }

        public string Name => GateType.ToString();

        #endregion

        #region Implementation of IGate

        public GateType GateType => GateType.Multiply;

        #endregion

        

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// Fan-out gate: the first input connector is copied onto every output connector of the same
    /// signal type.
    /// </summary>
    public abstract class Branch<TSignal> : Node, IGate where TSignal : ISignal
    {
        protected Branch(Guid uniqueId, Guid parentId, SimulationWorkspace ws)
            : base(uniqueId, parentId, ws)
        {
            // These casts throw when a connector's signal type does not match TSignal.
            Input = (Connector<TSignal>) InputConnectors[0];
            Outputs = OutputConnectors.Cast<Connector<TSignal>>().ToArray();
        }

        public Connector<TSignal> Input { get; }

        public Connector<TSignal>[] Outputs { get; }

        public GateType GateType => GateType.Branch;

        public string Name => GateType.ToString();

        public override string ToString()
        {
            return Name;
        }
    }

    public class AnalogBranch : Branch<AnalogSignal>
    {
        public AnalogBranch(Guid uniqueId, Guid parentId, SimulationWorkspace ws)
            : base(uniqueId, parentId, ws)
        {
        }

        #region Overrides of Gate

        /// <summary>
        /// The input signal is read once and passed to SetSignal unchanged for each output in turn.
        /// </summary>
        internal override void UpdateSignals(SchemaState state, VisitOrder order)
        {
            var signal = state.GetSignal(Input);
            foreach (var output in Outputs)
            {
                state.SetSignal(output as AnalogConnector, signal);
            }
        }

        #endregion
    }

    public class DigitalBranch : Branch<DigitalSignal>
    {
        public DigitalBranch(Guid uniqueId, Guid parentId, SimulationWorkspace ws)
            : base(uniqueId, parentId, ws)
        {
        }

        #region Overrides of Gate

        internal override void UpdateSignals(SchemaState state, VisitOrder order)
        {
            var signal = state.GetSignal(Input);
            foreach (var output in Outputs)
            {
                state.SetSignal(output as DigitalConnector, signal);
            }
        }

        #endregion

        /// <summary>
        /// Returns true because the output is a direct copy of the current input.
        /// </summary>
        public override bool DigitalOutputIsPredictable()
        {
            return true;
        }
    }

    /// <summary>
    /// Base for comparison gates that turn two analog operands, found by Left and Right usage, into
    /// a digital output.
    /// </summary>
    public abstract class Compare : Node
    {
        public Compare(Guid uniqueId, Guid parentId, SimulationWorkspace ws)
            : base(uniqueId, parentId, ws)
        {
            X = GetInputConnectors(ConnectorUsage.Left).Cast<AnalogConnector>().SingleOrDefault();
            Y = GetInputConnectors(ConnectorUsage.Right).Cast<AnalogConnector>().SingleOrDefault();
            Output = (DigitalConnector)OutputConnectors[0];
        }

        /// <summary>The left side input connector</summary>
        public AnalogConnector X { get; }

        /// <summary>The right side input connector</summary>
        public AnalogConnector Y { get; }

        public DigitalConnector Output { get; }
    }

    public class GreaterThan : Compare, IGate
    {
        public GreaterThan(Guid uniqueId, Guid parentId, SimulationWorkspace ws)
            : base(uniqueId, parentId, ws)
        {
        }

        #region Implementation of IGate

        public GateType GateType => GateType.GreaterThan;

        public string Name => GateType.ToString();

        #endregion

        public override string ToString()
        {
            return Name;
        }

        #region Overrides of Gate

        internal override void UpdateSignals(SchemaState state, VisitOrder order)
        {
            state.SetSignal(Output, GetUpdate(state.GetSignal(X),state.GetSignal(Y)));
        }

        /// <summary>
        /// The result comes from the Measure &gt; operator: x = 5 and y = 5 give false here,
        /// whereas GreaterThanOrEqualTo gives true.
        /// </summary>
        private bool GetUpdate(Measure x, Measure y)
        {
            return x > y;
        }

        #endregion

        /// <summary>
        /// Predictable because the result depends only on the two current inputs.
        /// </summary>
        public override bool DigitalOutputIsPredictable()
        {
            return true;
        }
    }

    public class GreaterThanOrEqualTo : Compare, IGate
    {
        public GreaterThanOrEqualTo(Guid uniqueId, Guid parentId, SimulationWorkspace ws)
            : base(uniqueId, parentId, ws)
        {
        }

        #region Implementation of IGate

        public GateType GateType => GateType.GreaterThanOrEqualTo;

        public string Name => GateType.ToString();

        #endregion

        public override string ToString()
        {
            return Name;
        }

        #region Overrides of Gate

        internal override void UpdateSignals(SchemaState state, VisitOrder order)
        {
            state.SetSignal(Output, GetUpdate(state.GetSignal(X), state.GetSignal(Y)));
        }

        private bool GetUpdate(Measure x, Measure y)
        {
            // Same wiring as GreaterThan; only the operator differs, so equal operands give true.
            return x >= y;
        }

        #endregion

        /// <summary>
        /// Predictable for the same reason as GreaterThan: only the two current inputs decide the
        /// output.
        /// </summary>
        public override bool DigitalOutputIsPredictable()
        {
            return true;
        }
    }
    
}
