using System.Collections.Generic;

namespace Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface
{
    /// <summary>
    /// This interface defines a item in an <see cref="ISLogicDiagram"/> or <see cref="ISFunctionObject"/>
    /// </summary>
    public interface ISItem
    {
        /// <summary>
        /// Type of item
        /// </summary>
        ItemType Type { get; }

        /// <summary>
        /// Left position in <see cref="ISFunctionObject"/> or <see cref="ISLogicDiagram"/>
        /// </summary>
        double Left { get; }

        /// <summary>
        /// Top position in <see cref="ISFunctionObject"/> or <see cref="ISLogicDiagram"/>
        /// </summary>
        double Top { get; }

        /// <summary>
        /// Id - Unique within an application (<see cref="ISFunctionObject"/>/<see cref="ISLogicDiagram"/>)
        /// </summary>
        string ID { get; }

        /// <summary>
        /// Unique identifier for an <see cref="ISItem"/> within a <see cref="ISProject"/>
        /// </summary>
        string UniqueID { get; }

        /// <summary>
        /// List of input connectors
        /// </summary>
        List<ISConnector> InputConnectors { get; }

        /// <summary>
        /// List of output connectors
        /// </summary>
        List<ISConnector> OutputConnectors { get; }

        /// <summary>
        /// Method to set Id of an <see cref="ISItem"/>
        /// Used for FunctionObject deserialize
        /// </summary>
        void SetId(string id);
        
        /// <summary>
        /// Method to set the type of an <see cref="ISItem"/>
        /// </summary>
        /// <param name="type"></param>
        void SetType(ItemType type);
    }
}
