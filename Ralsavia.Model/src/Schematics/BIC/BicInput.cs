/*
 * Wraps two kinds of graph node: plain inputs and internal variable get/set nodes. Their names,
 * converted input type and signal identifier are read from the wrapped object on every access.
 * Both classes narrow BicNode's IItem reference with a new BicInterface that casts to the matching
 * graph interface.
 */
using Obvavia.LanguageModel;

#nullable enable
namespace Ralsavia.Model.Schematics.BIC
{
    public class BicInput : BicNode, Schematics.IInput
    {
        internal BicInput(Obvavia.LanguageModel.IInput input, Workspace ws) : base(input, ws)
        {
        }

        internal new Obvavia.LanguageModel.IInput BicInterface => (base.BicInterface as Obvavia.LanguageModel.IInput)!;

        public Model.InputType InputType => this.BicInterface.InputType.ConvertTo<Model.InputType>();

        public string Name => this.BicInterface.Name;

        public override string ToString() => this.Name;
    }

    public class BicInternalVariableGetSet : BicNode, Schematics.IInternalVariableGetSet
    {
        internal BicInternalVariableGetSet(Obvavia.LanguageModel.IInternalVariableGetSet internalVariableGetSet, Workspace ws) : base(internalVariableGetSet, ws)
        {
        }

        internal new Obvavia.LanguageModel.IInternalVariableGetSet BicInterface => (base.BicInterface as Obvavia.LanguageModel.IInternalVariableGetSet)!;

        public uint SignalIdentifier => this.BicInterface.SignalIdentifier;

        public string PresentationName => this.BicInterface.PresentationName;
    }
}
