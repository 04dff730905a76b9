using Ixrano.RALSAVIA.Infrastructure.Resource.FunctionObject;
using Ixrano.Taldanex.Infrastructure;
using Ixrano.Taldanex.LogFramework;
using System;
using System.Collections.Generic;

namespace Ixrano.RALSAVIA.Resource.FunctionObject
{
    /// <summary>
    ///     Represents a function object.
    /// </summary>
            
    internal class FunctionObject : IFunctionObject
    {
        /// <summary>
        ///     Initializes the properties with values from the structure tree.
        /// </summary>
        internal FunctionObject(IPLC plc)
        {
            Name = plc.GetAttribute("Name").ToString();
            NamePresentation = plc.GetAttribute("NamePresentation").ToString();
            Description = plc.GetAttribute("Description").ToString();
            UniqueId = (ushort)plc.GetAttribute("UniqueID").ToLong().GetValueOrDefault();

            if (plc.HasAttribute("FunctionInterface"))
            {
                FunctionInterfaceRef = plc.GetAttribute("FunctionInterface").ToString();
            }

            Items = new List<IItem>();
            InputConnectors = new List<IConnector>();
            OutputConnectors = new List<IConnector>();
            Connections = new List<IConnection>();

            foreach (var node in plc.Children)
            {
                switch (node.Type)
                {
                    case "InputConnector":
                        InputConnectors.Add(new Connector(node));
                        break;
                    case "OutputConnector":
                        OutputConnectors.Add(new Connector(node));
                        break;
                    case "Item":
                        if (node.HasAttribute("OperatorReference"))
                        {
                            Items.Add(new OperatorItem(node));
                        }
                        else if (node.HasAttribute("BICTIO"))
                        {
                            Items.Add(new IoItem(node));
                        }
                        else
                        {
                            //Log as fatal error, unsupported item reference
                            LogHandlerFactory.CommonLogHandler.WriteFatalLogEvent("Invalid item in function object: " + Name);
                            throw new ApplicationException("Invalid item in function object: " + Name);
                        }

                        break;
                    case "Connection":
                        Connections.Add(new Connection(node));
                        break;
                }
            }
        }

        /// <summary>
        ///     Gets the function name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        ///     Gets the function name presentation.
        /// </summary>
        public string NamePresentation { get; }

        /// <summary>
        ///     Gets the function description.
        /// </summary>
        public string Description { get; }

        /// <summary>
        ///     Gets the unique identifier.
        /// </summary>
        public ushort UniqueId { get; }

        /// <summary>
        ///     Gets the items.
        /// </summary>
        public List<IItem> Items { get; }

        /// <summary>
        ///     Gets the input connectors.
        /// </summary>
        public List<IConnector> InputConnectors { get; }

        /// <summary>
        ///     Gets the output connectors.
        /// </summary>
        public List<IConnector> OutputConnectors { get; }

        /// <summary>
        ///     Gets the pipes connections.
        /// </summary>
        public List<IConnection> Connections { get; }

        /// <summary>
        ///     Gets the function interface reference.
        /// </summary>
        public string FunctionInterfaceRef { get; }
    }
}
