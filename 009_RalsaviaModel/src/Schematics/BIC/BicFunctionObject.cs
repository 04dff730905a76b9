using Obvavia.LanguageModel;

#nullable enable
namespace Ralsavia.Model.Schematics.BIC
{
    public class BicFunctionObject : BicNode, Model.IFunctionObject
    {
        public BicFunctionObject(Obvavia.LanguageModel.IFunctionObject function, Ralsavia.Model.Design.BicWorkspace ws) : base(function, ws)
        {
            this.BicInterface = function;
        }

        internal Obvavia.LanguageModel.IFunctionObject BicInterface { get; }

        public Model.ISchema? Schema => this.Workspace.GetSchematic<ISchema>(this.BicInterface.Schema?.UniqueId);

        public ushort Identifier => this.BicInterface.Identifier;
    }
}
