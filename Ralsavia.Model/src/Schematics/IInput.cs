/*
 * Named node through which a signal enters a schema, classified by InputType.
 */
namespace Ralsavia.Model.Schematics
{
    public interface IInput : INode
    {
        string Name { get; }
        InputType InputType { get; }
    }
}
