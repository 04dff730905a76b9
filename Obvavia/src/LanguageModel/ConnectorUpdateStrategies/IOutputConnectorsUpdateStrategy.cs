/*
 * Declares a cloneable strategy that updates output connectors from the connector sets.
 */
using System;
using System.Collections.Generic;
using Obvavia.Graph;

namespace Obvavia.LanguageModel.ConnectorUpdateStrategies
{
    internal interface IOutputConnectorsUpdateStrategy : ICloneable
    {
        /// <summary>
        /// Outputs come first here, the reverse of the input strategy's argument order.
        /// </summary>
        void Update(IEnumerable<Connector> outputConnectors, IEnumerable<Connector> inputConnectors);
    }
}
