/*
 * Immutable connector description: its ID, a parent ID, a name, a usage string, and whether it
 * points in or out.
 */
namespace Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model
{
    public class Connector : Interface.ISConnector
    {
        /// <summary>
        /// No argument is validated, so null strings pass through unchanged.
        /// </summary>
        public Connector(string id, string parentId, string name, string usage, IoDirection direction)
        {
            ID = id;
            ParentID = parentId;
            Name = name;
            Usage = usage;
            Direction = direction;
        }

        public string ID { get; }
        public string ParentID { get; }
        public string Name { get; }

        public string Usage { get; }

        public IoDirection Direction { get; }
    }
}
