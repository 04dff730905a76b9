/*
 * Wraps a function object node and keeps a typed reference to it. That reference is used to read
 * its identifier and to resolve its schema's wrapper through the Workspace by UniqueId.
 */
using Obvavia.LanguageModel;

#nullable enable
namespace Ralsavia.Model.Schematics.BIC
{
    public class BicFunctionObject : BicNode, Schematics.IFunctionObject
    {
        public BicFunctionObject(Obvavia.LanguageModel.IFunctionObject function, Ralsavia.Model.Design.BicWorkspace ws) : base(function, ws)
        {
            this.BicInterface = function;
        }

        internal Obvavia.LanguageModel.IFunctionObject BicInterface { get; }

        public Schematics.ISchema? Schema => this.Workspace.GetSchematic<ISchema>(this.BicInterface.Schema?.UniqueId);

        public ushort Identifier => this.BicInterface.Identifier;
    }
}
