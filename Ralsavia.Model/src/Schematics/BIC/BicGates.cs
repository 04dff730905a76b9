/*
 * Wraps graph operators as schematic gates: the plain BicGate, a stateful variant and a persistent
 * variant. Each one re-exposes the wrapped operator under a narrower interface.
 * StepwiseLinearConversion turns an operator's data points into a Measure-to-Measure function that
 * interpolates linearly between points and clamps outside their range.
 */
using System;
using System.Linq;
using Obvavia.LanguageModel;
using Obvavia.LanguageModel.Operators;
using Ixrano.Units;
using Ixrano.Units.Interface;

#nullable enable
namespace Ralsavia.Model.Schematics.BIC
{
    public class StepwiseLinearConversion : BicGate, Schematics.IAnalogToAnalogConversion
    {
        internal StepwiseLinearConversion(IOperator op, Workspace ws) : base(op, ws)
        {
            // The data points and both units are copied once here, and the closure below uses
            // these copies, so later edits to the operator's points are not seen by Conversion.
            var points = this.BicInterface.DataPoints.ToArray();
            var inputUnit = (Unit)this.BicInterface.InputConnectors[0].Unit;
            var outputUnit = (Unit)this.BicInterface.OutputConnectors[0].Unit;

            this.Conversion = (input) => ConvertInput(points, inputUnit!, outputUnit!, input);
        }

        internal new Obvavia.LanguageModel.Operators.IStepwiseLinearConversionOperator BicInterface => (base.BicInterface as Obvavia.LanguageModel.Operators.IStepwiseLinearConversionOperator)!;

        public Func<Measure, Measure> Conversion { get; }


        internal static Measure ConvertInput((int input, int output)[] points, Unit inputUnit, Unit outputUnit, Measure input)
        {
            var v = input[inputUnit];

            Fraction iV = input[inputUnit].Value;

            // Inputs at or below the first point's input clamp to its output; an empty point array
            // throws here.
            if (iV <= points[0].input)
            {
                return new Measure(outputUnit, points[0].output);
            }


            // Points are expected in ascending input order. The loop picks the first point whose
            // input exceeds the value. A value equal to a point's input falls to the next segment,
            // where it yields that point's output exactly.
            for (var i = 1; i < points.Length; i++)
            {
                if (iV < points[i].input)
                {
                    var x0 = points[i - 1].input;
                    var x1 = points[i].input;
                    var y0 = points[i - 1].output;
                    var y1 = points[i].output;

                    // x1 - x0 is positive here because x0 <= iV < x1. Example: with points (0,0)
                    // and (4,10), an input of 2.5 gives 0 + 2.5/4 * 10 = 6.25.
                    Fraction s = y0 + ((iV - x0) / (x1 - x0)) * (
                        y1 - y0
                    );

                    // Math.Round uses round-half-to-even, so 6.25 becomes 6 and 2.5 would become
                    // 2.
                    return new Measure(outputUnit, (int)Math.Round((double)s, 0));
                }
            }



            // Values at or beyond the last point's input clamp to the last point's output.
            return new Measure(outputUnit, points[points.Length - 1].output);


        }
    }

    public class BicGate : BicNode, Schematics.IGate
    {
        internal BicGate(IOperator op, Workspace ws) : base(op, ws)
        {
        }

        /// <summary>
        /// as returns null if the wrapped item is not an IOperator; the ! only silences the
        /// nullable warning.
        /// </summary>
        internal new IOperator BicInterface => (base.BicInterface as IOperator)!;

        public string Name => this.BicInterface.Name;

        public Model.GateType GateType => this.BicInterface.OperatorType.ConvertTo<Model.GateType>();

        public override string ToString() => this.Name;
    }

    public class BicStatefulGate : BicGate, Schematics.IStatefulGate
    {
        internal BicStatefulGate(IOperatorWithState op, Workspace ws) : base(op, ws)
        {
        }

        internal new IOperatorWithState BicInterface => (base.BicInterface as IOperatorWithState)!;

        public StateId StateId => new StateId(this.BicInterface.Id, this.GateType);

        /// <summary>
        /// Only timer, delay and sample-and-hold-with-persistent gates report a unit, taken from
        /// their first output connector; every other gate type gives null.
        /// </summary>
        public Unit? Unit => this.GateType switch
        {
            Model.GateType.Timer or Model.GateType.Delay or Model.GateType.SampleAndHoldWithPersistent => this.OutputConnectors[0].Unit,
            _ => null
        };
    }

    internal class BicPersistent : BicStatefulGate
    {
        /// <summary>
        /// The explicit cast throws InvalidCastException if op does not implement
        /// IOperatorWithState.
        /// </summary>
        internal BicPersistent(IPersistentOperator op, Workspace ws) : base((IOperatorWithState)op, ws)
        {
        }


        internal new IPersistentOperator BicInterface => (base.BicInterface as IPersistentOperator)!;

        public bool IsPersistent => this.BicInterface.IsPersistent;
    }
}
