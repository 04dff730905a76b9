/*
 * Sets an input connector's signal type and unit from the connector it is connected to. When the
 * input is unconnected, it uses the signal types the input itself allows instead. An instance
 * keeps no state, so Clone simply returns a new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obvavia.Graph;

namespace Obvavia.LanguageModel.ConnectorUpdateStrategies
{
    internal class AssumePossibleProperties : IInputConnectorsUpdateStrategy, ICloneable
    {
        public object Clone()
        {
            return new AssumePossibleProperties();
        }

        public void Update(Connector connectorToUpdate, IEnumerable<Connector> inputConnectors, IEnumerable<Connector> outputConnectors)
        {
            var connection = connectorToUpdate.ConnectedTo;

            var possibleSignalTypes = Connector.TryToGetValidSignalTypes(connectorToUpdate.PossibleSignalType);
            if (connection != null)
            {
                // A source whose signal type is not among the allowed types leaves both the signal
                // type and the unit at their old values.
                var hasValidSignal = possibleSignalTypes.Contains(connection.Source.SignalType);
                if (!hasValidSignal)
                {
                    return;
                }

                connectorToUpdate.SignalType = connection.Source.SignalType;
                connectorToUpdate.Unit = connection.Source.Unit;
            }
            else if (possibleSignalTypes.Count > 1)
            {
                // The input is unconnected and has several allowed types, so none can be chosen;
                // the unit is cleared with it.
                connectorToUpdate.SignalType = SignalType.Unknown;
                connectorToUpdate.Unit = null;
            }
            else
            {
                // Exactly one type is allowed here (Single throws if there are none). The unit is
                // left unchanged.
                connectorToUpdate.SignalType = possibleSignalTypes.Single();
            }
        }
    }
}
