/*
 * Abstract base for Input and Output that adds a user-defined name on top of Item. Both subclasses
 * pass the name through this protected constructor.
 */
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
using System.Collections.Generic;

namespace Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model
{
    public abstract class InputOutput : Item, ISInputOutput
    {
        protected InputOutput(ItemType type, double left, double top, string id, string uniqueId, List<ISConnector> inputConnectors, List<ISConnector> outputConnectors, string userDefinedName) : base(type, left, top, id, uniqueId, inputConnectors, outputConnectors)
        {
            UserDefinedName = userDefinedName;
        }

        public string UserDefinedName { get; }

    }
}
