/*
 * Lets each input take its own source's unit, so inputs need not share one unit. Output connectors
 * are ignored.
 */
using System;
using System.Collections.Generic;
using Obvavia.Graph;

namespace Obvavia.LanguageModel.ConnectorUpdateStrategies
{
    internal class MultipleInputUnitsAllowed : IInputConnectorsUpdateStrategy, ICloneable
    {
        public object Clone()
        {
            return new MultipleInputUnitsAllowed();
        }

        public void Update(Connector connectorToUpdate, IEnumerable<Connector> inputConnectors, IEnumerable<Connector> outputConnectors)
        {
            if (connectorToUpdate.Direction == ConnectorDirection.Output)
            {
                return;
            }

            var connection = connectorToUpdate.ConnectedTo;
            // Unconnected, or no source item: the unit is cleared.
            if (connection?.SourceItem == null)
            {
                connectorToUpdate.Unit = null;
                return;
            }

            if (connection.Source.SignalType != SignalType.Analogue)
            {
                // A non-analogue source leaves the unit as it was.
                return;
            }

            connectorToUpdate.Unit = connection.Source.Unit;
        }
    }
}
