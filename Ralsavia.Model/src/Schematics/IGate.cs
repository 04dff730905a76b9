/*
 * Named node whose behaviour is classified by its GateType.
 */
namespace Ralsavia.Model.Schematics
{
    public interface IGate : INode 
    {
        string Name { get; }
        GateType GateType { get; }
    }
}
