/*
 * Element with arrays of input and output connectors. The Get methods take a ConnectorUsage to
 * pick connectors from either side.
 */
namespace Ralsavia.Model.Schematics
{
    public interface INode : ISchematic
    {
        IConnector[] InputConnectors { get; }
        IConnector[] GetInputConnectors(ConnectorUsage usage);
        IConnector[] OutputConnectors { get; }
        IConnector[] GetOutputConnectors(ConnectorUsage usage);
    }
}
