/*
 * Item that embeds a nested logic diagram and a ushort identifier. Type, position, IDs and
 * connector lists are passed on to the Item base constructor.
 */
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
using System.Collections.Generic;

namespace Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model
{
    public class FunctionObject : Item, ISFunctionObject
    {
        public FunctionObject(ItemType type, double left, double top, string id, string uniqueId, ushort identifier, ISLogicDiagram logicDiagram, List<ISConnector> inputConnectors, List<ISConnector> outputConnectors) : base(type, left, top, id, uniqueId, inputConnectors, outputConnectors)
        {
            Identifer = identifier;
            LogicDiagram = logicDiagram;
        }

        /// <summary>
        /// Spelled Identifer; set from the identifier constructor argument.
        /// </summary>
        public ushort Identifer { get; }
        public ISLogicDiagram LogicDiagram { get; }
    }
}
