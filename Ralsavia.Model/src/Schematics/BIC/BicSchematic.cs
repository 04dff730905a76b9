/*
 * Base for workspace-bound wrappers whose identity is the abstract UniqueId. Equals(ISchematic)
 * and GetHashCode both use that id, and comparing with null returns false.
 */
namespace Ralsavia.Model.Schematics.BIC
{
    public abstract class BicSchematic : ISchematic
    {
        internal BicSchematic(Workspace ws)
        {
            Workspace = ws;
        }

        public Workspace Workspace { get; }

        public abstract System.Guid UniqueId { get; }
        public abstract ISchematic Parent { get; }

        public bool Equals(ISchematic other)
        {
            return UniqueId.Equals(other?.UniqueId);
        }

        public override int GetHashCode()
        {
            return UniqueId.GetHashCode();
        }
    }
}
