/*
 * Describes a group of connectors on a schematic node: its usage, its signal direction, the signal
 * type it allows and how many connectors it may hold. The nested Definition takes its display name
 * from the usage value.
 */
using Ralsavia.Model.Design;

namespace Ralsavia.Model.Schematics.Design
{
    public class ConnectorGroup
    {
        public ConnectorGroup()
        {
        }

        public class Definition : Schematic.Definition
        {
            public Definition(
                ConnectorUsage usage,
                SignalDirection direction,
                PossibleSignalType signalType,
                byte minCount = 1,
                byte maxCount = 1) :
                base(usage.ToString())
            {
                Usage = usage;
                Direction = direction;
                PossibleSignalType = signalType;
                MinCount = minCount;
                MaxCount = maxCount;
            }

            public byte MinCount { get; }
            public byte MaxCount { get; }
            public ConnectorUsage Usage { get; }
            public SignalDirection Direction { get; }
            public PossibleSignalType PossibleSignalType { get; }
            /// <summary>
            /// True only when the group can grow: the defaults 1 and 1 give false, while minCount 1
            /// and maxCount 4 give true.
            /// </summary>
            public bool CanAddConnectors => MinCount < MaxCount;
        }
    }
}
