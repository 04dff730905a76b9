namespace Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface
{
    public interface ISConnector
    {
        /// <summary>
        /// Id - Unique within an application (Functionobject/LogicDiagram)
        /// </summary>
        string ID { get; }

        /// <summary>
        /// Parent item Id
        /// </summary>
        string ParentID { get; }

        /// <summary>
        /// Name of the connector
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Usage for connector
        /// </summary>
        string Usage { get; }

        /// <summary>
        /// Direction of the io
        /// </summary>
        IoDirection Direction { get; }

    }
}
