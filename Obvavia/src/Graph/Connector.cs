using System;
using System.Collections.Generic;
using Ixrano.Units;
using Ixrano.Units.Interface;

namespace Obvavia.Graph
{
    /// <summary>
    /// A connector of an item. A connector of a function object has an opposite connector: the
    /// connector on the other side of the function object's border, inside its schema.
    /// </summary>
    internal class Connector : GraphBase<Item>, IConnector
    {
        public ConnectorDirection Direction { get; }

        public ConnectorType Type { get; }

        public bool IsConnected => ConnectedTo != null;

        public Connection ConnectedTo { get; internal set; }

        public Connector OppositeConnector { get; internal set; }

        public PossibleSignalType PossibleSignalType { get; }

        public SignalType SignalType { get; set; }

        public ConnectorUsage ConnectorUsage { get; }

        public Unit Unit { get; set; }

        /// <summary>
        /// The schema in which this connector can be connected: the parent item's schema, or for a schema
        /// internal connector the schema of the function object.
        /// </summary>
        internal Schema Schema => Type == ConnectorType.SchemaInternal ? _schemaOfFunctionObject : Parent?.Parent as Schema;

        private readonly Schema _schemaOfFunctionObject;

        IConnection IConnector.ConnectedTo => ConnectedTo;

        IConnector IConnector.OppositeConnector => OppositeConnector;

        IUnit IConnector.Unit => Unit;

        IItem IGraphBase<IItem>.Parent => Parent;

        bool IEquatable<IGraphBase<IItem>>.Equals(IGraphBase<IItem> other) => other != null && other.UniqueId == UniqueId;

        public Connector(
            Item parent,
            Schema schema,
            ConnectorDirection direction,
            ConnectorType type,
            PossibleSignalType possibleSignalType,
            ConnectorUsage connectorUsage,
            Unit unit)
            : base(parent)
        {
            _schemaOfFunctionObject = schema;
            Direction = direction;
            Type = type;
            PossibleSignalType = possibleSignalType;
            ConnectorUsage = connectorUsage;
            Unit = unit;

            var validSignalTypes = TryToGetValidSignalTypes(possibleSignalType);
            SignalType = validSignalTypes.Count == 1 ? validSignalTypes[0] : SignalType.Unknown;
        }

        /// <summary>
        /// Lets the parent item update this connector and the connectors that depend on it.
        /// </summary>
        public void UpdateConnectorProperties()
        {
            (Parent as LanguageModel.LanguageItem)?.UpdateConnectorProperties(this);
        }

        /// <summary>
        /// Gets the signal types that a connector with the possible signal type can take.
        /// </summary>
        public static List<SignalType> TryToGetValidSignalTypes(PossibleSignalType possibleSignalType)
        {
            switch (possibleSignalType)
            {
                case PossibleSignalType.Digital:
                    return new List<SignalType> { SignalType.Digital };
                case PossibleSignalType.Instrument:
                    return new List<SignalType> { SignalType.Instrument };
                case PossibleSignalType.Analogue:
                    return new List<SignalType> { SignalType.Analogue };
                case PossibleSignalType.Potentiometer:
                    return new List<SignalType> { SignalType.Potentiometer };
                case PossibleSignalType.DigitalOrInstrument:
                    return new List<SignalType> { SignalType.Digital, SignalType.Instrument };
                case PossibleSignalType.DigitalOrAnalogue:
                    return new List<SignalType> { SignalType.Digital, SignalType.Analogue };
                default:
                    return new List<SignalType>
                    {
                        SignalType.Digital, SignalType.Instrument, SignalType.Analogue, SignalType.Potentiometer
                    };
            }
        }
    }
}
