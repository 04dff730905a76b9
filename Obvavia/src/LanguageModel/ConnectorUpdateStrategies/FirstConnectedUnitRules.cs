/*
 * Makes all of an item's inputs share one unit. The first input whose source has a unit fixes the
 * physical quantity. Among connected sources of that quantity, the unit with the lowest Factor is
 * then given to every input. Because the ruling connector is remembered across calls, each item
 * needs its own instance, and Clone provides one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obvavia.Graph;
using Ixrano.Units;
using Ixrano.Units.Interface;

namespace Obvavia.LanguageModel.ConnectorUpdateStrategies
{
    internal class FirstConnectedUnitRules : IInputConnectorsUpdateStrategy, ICloneable
    {
        /// <summary>
        /// Remembered until this connector is updated while disconnected.
        /// </summary>
        private Connector _firstConnectedConnector;

        public virtual void Update(Connector connectorToUpdate, IEnumerable<Connector> inputConnectors, IEnumerable<Connector> outputConnectors)
        {
            var inputs = FilterInputs(inputConnectors).ToList();

            if (_firstConnectedConnector == null)
            {
                // Only a connected source that has a unit can claim the ruling role. Calls for
                // other connectors leave it null.
                if (connectorToUpdate.ConnectedTo?.SourceItem != null && connectorToUpdate.ConnectedTo.Source.Unit != null)
                {
                    _firstConnectedConnector = connectorToUpdate;
                }
            }
            else if (_firstConnectedConnector == connectorToUpdate && !_firstConnectedConnector.IsConnected) {
                // The ruling connector was disconnected, so the role passes to the first remaining
                // input whose source has a unit, or to none.
                _firstConnectedConnector = inputs.FirstOrDefault(i => i.ConnectedTo?.SourceItem != null && i.ConnectedTo.Source.Unit != null);
            }

            // With no ruling connector, or a ruling source that has lost its unit, every input is
            // set to no unit.
            if (_firstConnectedConnector == default(Connector) || _firstConnectedConnector.ConnectedTo.Source.Unit == default(Unit))
            {
                UpdateConnectorsWithUnit(inputs, null);
                return;
            }

            PhysicalQuantity rulingPhysicalQuantity = _firstConnectedConnector.ConnectedTo.Source.Unit.PhysicalQuantity;

            // Sources of another quantity are skipped. For example, with length sources of factors
            // 1000 and 1, the unit with factor 1 wins.
            var rulingUnit = inputs.Select(c => c.ConnectedTo?.Source.Unit)
                .Where(u => u?.PhysicalQuantity == rulingPhysicalQuantity)
                .OrderBy(u => u.Factor).FirstOrDefault();

            UpdateConnectorsWithUnit(inputs, rulingUnit);
        }

        private void UpdateConnectorsWithUnit(IReadOnlyCollection<Connector> connectors, Unit unit)
        {
            // Sources are told to update only when some unit actually changed, which keeps
            // repeated updates from cascading.
            var changed = false;
            foreach (var c in connectors)
            {
                if (c.Unit == unit)
                {
                    continue;
                }

                c.Unit = unit;
                changed = true;
            }

            if (!changed)
            {
                return;
            }

            // The source side of each connected input re-runs its update, so the new unit can flow
            // back upstream.
            foreach (var c in connectors.Where(c => c.IsConnected))
            {
                c.ConnectedTo.Source.UpdateConnectorProperties();
            }
        }

        /// <summary>
        /// Subclasses override this to leave out control inputs such as Select or Sample.
        /// </summary>
        protected virtual IEnumerable<Connector> FilterInputs(IEnumerable<Connector> inputs)
        {
            return inputs;
        }

        public virtual object Clone()
        {
            return new FirstConnectedUnitRules();
        }
    }
}
