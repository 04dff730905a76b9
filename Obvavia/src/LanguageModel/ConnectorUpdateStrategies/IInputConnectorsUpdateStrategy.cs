/*
 * Declares a cloneable strategy that updates one connector, given the current input and output
 * connector sets.
 */
using System;
using System.Collections.Generic;
using Obvavia.Graph;

namespace Obvavia.LanguageModel.ConnectorUpdateStrategies
{
    internal interface IInputConnectorsUpdateStrategy : ICloneable
    {
        void Update(Connector connectorToUpdate, IEnumerable<Connector> inputConnectors, IEnumerable<Connector> outputConnectors);
    }
}
