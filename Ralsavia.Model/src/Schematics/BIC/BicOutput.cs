/*
 * Wraps a graph output node. Its name, multiple-use flag and converted output type are read on
 * each access through a BicInterface narrowed to the output interface.
 */
using Obvavia.LanguageModel;

#nullable enable
namespace Ralsavia.Model.Schematics.BIC
{
    public class BicOutput : BicNode, Schematics.IOutput
    {
        internal BicOutput(Obvavia.LanguageModel.IOutput output, Workspace ws) : base(output, ws)
        {
        }

        internal new Obvavia.LanguageModel.IOutput BicInterface => (base.BicInterface as Obvavia.LanguageModel.IOutput)!;

        public Model.OutputType OutputType => this.BicInterface.OutputType.ConvertTo<Model.OutputType>();

        public bool MultipleUseAllowed => this.BicInterface.MultipleUseAllowed;

        public string Name => this.BicInterface.Name;
    }
}
