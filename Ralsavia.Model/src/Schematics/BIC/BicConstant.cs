/*
 * Wraps a constant operator node. When constructed, it captures the constant's number together
 * with the unit of its first output connector as a Measure, so Value does not follow later changes
 * to the wrapped constant.
 */
using Obvavia.LanguageModel.Operators;
using Ixrano.Units;

#nullable enable
namespace Ralsavia.Model.Schematics.BIC
{
    public class BicConstant : BicNode, Schematics.IConstant
    {
        public BicConstant(Obvavia.LanguageModel.Operators.IConstant constant, Ralsavia.Model.Design.BicWorkspace ws) : base(constant, ws)
        {
            // Needs at least one output connector; an empty connector list makes index 0 throw.
            this.Value = new Measure((Unit)constant.OutputConnectors[0].Unit!, constant.Value);
        }

        internal new Obvavia.LanguageModel.Operators.IConstant BicInterface => (base.BicInterface as Obvavia.LanguageModel.Operators.IConstant)!;

        public string Name => this.BicInterface.Name;

        public GateType GateType => GateType.Constant;

        public override string ToString() => this.Name;

        public Measure Value { get; }
    }
}
