/*
 * Implements both the input and output update interfaces with empty updates. Connectors therefore
 * keep whatever signal type and unit were set elsewhere.
 */
using System;
using System.Collections.Generic;
using Obvavia.Graph;

namespace Obvavia.LanguageModel.ConnectorUpdateStrategies
{
    internal class NoUpdateStrategy : IInputConnectorsUpdateStrategy, ICloneable, IOutputConnectorsUpdateStrategy
    {
        public void Update(Connector connectorToUpdate, IEnumerable<Connector> inputConnectors, IEnumerable<Connector> outputConnectors)
        {
        }

        public void Update(IEnumerable<Connector> outputConnectors, IEnumerable<Connector> inputConnectors)
        {
        }

        public object Clone()
        {
            return new NoUpdateStrategy();
        }
    }
}
