/*
 * Abstract base of diagram items, holding type, position, IDs and the input and output connector
 * lists. Position, UniqueID and the list references are fixed at construction. ID and Type can
 * later be replaced through SetId and SetType, so ID may change over an item's life while UniqueID
 * cannot.
 */
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
using System.Collections.Generic;

namespace Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model
{
    public abstract class Item : ISItem
    {
        protected Item(ItemType type, double left, double top, string id, string uniqueId, List<ISConnector> inputConnectors, List<ISConnector> outputConnectors)
        {
            InputConnectors = inputConnectors;
            OutputConnectors = outputConnectors;
            Type = type;
            Left = left;
            Top = top;
            ID = id;
            UniqueID = uniqueId;
        }

        public ItemType Type { get; private set; }
        public double Left { get; }
        public double Top { get; }
        public string ID { get; private set; }
        public string UniqueID { get; }
        public List<ISConnector> InputConnectors { get; }
        public List<ISConnector> OutputConnectors { get; }

        /// <summary>
        /// Replaces only ID; UniqueID and the connector lists keep their values.
        /// </summary>
        public void SetId(string id)
        {
            ID = id;
        }

        public void SetType(ItemType type)
        {
            Type = type;
        }
    }
}
