/*
 * Works out which unit each connector of the diagram's blocks shows, and carries it along the
 * wires. Update rebuilds the per-connector map from scratch by starting at every input, constant,
 * stepwise linear conversion and output block. Each start sets a connector, and UpdateConnector
 * then follows the wire to the next block and re-evaluates that block through UpdateItem, so units
 * flow downstream block by block. Units the user picked for inputs, outputs and constants live in
 * a separate map that survives Update and can be saved with Copy and restored with Replace.
 * GetInputUnit and GetOutputUnit return only what the last Update stored.
 */
using Ixrano.RALSAVIA.Logic.UIItems;
using Ixrano.Units;
using Ixrano.Units.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixrano.RALSAVIA.Logic
{
    public class DefaultUnitHandler
    {
        public DefaultUnitHandler(DesignerCanvas canvas)
        {
            Canvas = canvas;
            // Fixed units, looked up once by name: Percent and Hz for two-input outputs, and
            // Dimensionless as the neutral start of a product.
            Hz = UnitManager.GetUnit("Hertz");
            Percent = UnitManager.GetUnit("Percent");
            Dimensionless = UnitManager.GetUnit("Dimensionless");
        }

        public DesignerCanvas Canvas { get; }

        /// <summary>
        /// Copies only the user's selections into a new dictionary, so later edits to either
        /// handler don't affect the other; the computed display units start empty and need an
        /// Update.
        /// </summary>
        public DefaultUnitHandler Copy()
        {
            return new DefaultUnitHandler(Canvas, _selectedDisplayUnits.ToDictionary(x => x.Key, x => x.Value));
        }

        /// <summary>
        /// Runs the public constructor first to resolve the fixed units, then puts the given
        /// selection map in place of the empty one.
        /// </summary>
        private DefaultUnitHandler(DesignerCanvas canvas, Dictionary<Guid, Unit> selectedDisplayUnits) : this(canvas)
        {
            _selectedDisplayUnits = selectedDisplayUnits;
        }

        /// <summary>
        /// Overwrites this handler's selections with another's in place, keeping the same
        /// dictionary that SelectedDisplayUnits exposes; display units are not recomputed until the
        /// next Update.
        /// </summary>
        public void Replace(DefaultUnitHandler handler)
        {
            _selectedDisplayUnits.Clear();
            foreach (var keyValuePair in handler._selectedDisplayUnits)
            {
                _selectedDisplayUnits.Add(keyValuePair.Key, keyValuePair.Value);
            }
        }

        private readonly Unit Dimensionless;

        private readonly Unit Percent;

        private readonly Unit Hz;

        /// <summary>
        /// User-chosen units, keyed by the UniqueId of the language item of an input, output or
        /// constant block; kept across Update.
        /// </summary>
        private readonly Dictionary<Guid, Unit> _selectedDisplayUnits = new Dictionary<Guid, Unit>();

        /// <summary>
        /// Units computed by the last Update, keyed by the UniqueId of the interface connector;
        /// cleared at the start of each Update.
        /// </summary>
        private readonly Dictionary<Guid, Unit> _displayUnits = new Dictionary<Guid, Unit>();

        /// <summary>
        /// Looks up by the connector's interface id, so it returns null for a connector that the
        /// last Update did not reach or left without a unit.
        /// </summary>
        public Unit GetInputUnit(UIItem item, int connector)
        {
            if (_displayUnits.TryGetValue(item.InputConnectors[connector].InterfaceConnector.UniqueId, out var unit))
            {
                return unit;
            }
            return null;
        }

        public Unit GetOutputUnit(UIItem item, int connector)
        {
            if (_displayUnits.TryGetValue(item.OutputConnectors[connector].InterfaceConnector.UniqueId, out var unit))
            {
                return unit;
            }
            return null;
        }

        /// <summary>
        /// Exposes the live selection map; changes made through it take effect at the next Update.
        /// </summary>
        public IDictionary<Guid, Unit> SelectedDisplayUnits => _selectedDisplayUnits;
       
        public void Update()
        {
            // Clearing first means that a connector no longer reached, for example after a wire
            // was removed, reads as null instead of keeping an old unit.
            _displayUnits.Clear();
            foreach (var item in Canvas.GetAllUIItems().OfType<UIInput>())
            {
                UpdateInput(item);
            }

            foreach (var item in Canvas.GetAllUIItems().OfType<UIConstant>())
            {
                UpdateConstant(item);
            }

            foreach (var item in Canvas.GetAllUIItems().OfType<UIStepwiseLinearConversion>())
            {
                UpdateLinearConversion(item);
            }

            // Outputs run last, so a selected output unit overrides whatever presentation unit the
            // propagation left on their input.
            foreach (var item in Canvas.GetAllUIItems().OfType<UIOutput>())
            {
                UpdateOutput(item);
            }
        }

        /// <summary>
        /// Re-evaluates one block after a unit has reached it. A null item, where the canvas found
        /// no UI item for the id, is ignored, and so are block types not listed here.
        /// </summary>
        private void UpdateItem(UIItem item)
        {
            if (item == null)
            {
                return;
            }
            switch (item)
            {
                case UIArithmetic x:
                    UpdateArithmetic(x);
                    break;
                case UIBranch x:
                    UpdateBranch(x);
                    break;
                case UIConstant x:
                    UpdateConstant(x);
                    break;
                case UIInput x:
                    UpdateInput(x);
                    break;
                case UIOutput x:
                    UpdateOutput(x);
                    break;
                case UIStepwiseLinearConversion x:
                    UpdateLinearConversion(x);
                    break;
                case UISwitch x:
                    UpdateSerial(x);
                    break;
                case UICompare x:
                    UpdateSerial(x);
                    break;
                case UISampleAndHold x:
                    UpdateSerial(x);
                    break;
                case UIBooleanSwitch x:
                    UpdateSerial(x);
                    break;
                default:
                    break;
            }
        }

        private void UpdateArithmetic(UIArithmetic item)
        {
            // Add and Subtract share the serial rule of one common unit; Multiply and Divide
            // derive a new unit; other operators get nothing.
            switch (item.LanguageItem.OperatorType)
            {
                case Obvavia.LanguageModel.OperatorType.Add:
                case Obvavia.LanguageModel.OperatorType.Subtract:
                    UpdateSerial(item);
                    break;
                case Obvavia.LanguageModel.OperatorType.Multiply:
                    UpdateMultiply(item);
                    break;
                case Obvavia.LanguageModel.OperatorType.Divide:
                    UpdateDivide(item);
                    break;
                default:
                    break;
            }
        }
        
        /// <summary>
        /// Chooses one unit for the whole block. Among the inputs that are neither Internal nor
        /// ParameterInput and already have a display unit, it takes the one with the smallest
        /// Factor, and the earlier index wins a tie. For example, inputs with factors 1000 and 1
        /// both end up showing the factor-1 unit.
        /// </summary>
        private void UpdateSerial(UIItem item)
        {
            // Serial only takes the first connection, but every input connector must be updated.
            var f = item.InputConnectors
                .Select((x, n) => (unit: GetInputUnit(item, n), usage: x.InterfaceConnector.ConnectorUsage, index: n))
                .Where(x => x.usage != Obvavia.Graph.ConnectorUsage.Select && x.usage != Obvavia.Graph.ConnectorUsage.Time)
                .Where(x => x.unit != null)
                .OrderBy(x => x.unit.Factor)
                .ThenBy(x => x.index)
                .FirstOrDefault();
            // f.unit is null when nothing qualified, because FirstOrDefault returns a default
            // tuple; every input then gets null.
            foreach (var connector in item.InputConnectors)
            {
                connector.PresentationUnit = _displayUnits[connector.InterfaceConnector.UniqueId] = f.unit;
            }

            // Propagates only when a unit was found and the first output declares a Unit; other
            // outputs are left alone.
            if (f.unit != null && item.OutputConnectors[0].Unit != null)
            {
                UpdateConnector(item.OutputConnectors[0], f.unit);
            }
        }

        private void UpdateConstant(UIConstant item)
        {
            // A user selection wins; otherwise the connector's declared Unit is used, and it is
            // not stored as a selection.
            if (!_selectedDisplayUnits.TryGetValue(item.LanguageItem.UniqueId, out var selectedUnit))
            {
                selectedUnit = item.OutputConnectors[0].Unit;
            }

            if (selectedUnit != null)
            {
                UpdateConnector(item.OutputConnectors[0], selectedUnit);
            }
        }

        private void UpdateBranch(UIBranch item)
        {
            // The first input's unit is copied to every output; when that input has no unit, the
            // outputs keep what they had.
            var selectedUnit = GetInputUnit(item, 0);
            if (selectedUnit != null)
            {
                foreach (var connector in item.OutputConnectors)
                {
                    UpdateConnector(connector, selectedUnit);
                }
            }
        }

        /// <summary>
        /// The output gets unit0 / unit1, reduced by Clean with a Factor comparer. It gets null
        /// once either input is unknown, and that null also propagates downstream. Any exception
        /// ends this block's update without being reported.
        /// </summary>
        private void UpdateDivide(UIArithmetic item)
        {
            try
            {
                var unit0 = GetInputUnit(item, 0);
                var unit1 = GetInputUnit(item, 1);
                if (unit0 != null && unit1 != null)
                {
                    UpdateConnector(
                        item.OutputConnectors[0], 
                        (unit0 / unit1).Clean(new UnitFactorComparer()));
                }
                else
                {
                    UpdateConnector(item.OutputConnectors[0], null);
                }
            }
            catch
            {

            }
        }

        private void UpdateInput(UIInput input)
        {
            // Without a selection, the single toolbox display unit that UnitManager can resolve is
            // used, or else the output connector's current presentation unit. The result is stored
            // so later updates reuse it.
            if (!_selectedDisplayUnits.TryGetValue(input.LanguageItem.UniqueId, out var selectedUnit))
            {
                selectedUnit = input.ToolBoxItemInput.DisplayUnits
                    .Select(x => UnitManager.GetUnit(x))
                    .SingleOrDefault(x => x != null)
                    ?? input.OutputConnectors[0].PresentationUnit;
                _selectedDisplayUnits[input.LanguageItem.UniqueId] = selectedUnit;
            }

            if (selectedUnit != null)
            {
                UpdateConnector(input.OutputConnectors[0], selectedUnit);
            }
        }

        /// <summary>
        /// Multiplies the known input units starting from Dimensionless and skips the unknown ones,
        /// so with no known input the output becomes Dimensionless. Any exception ends the update
        /// without being reported.
        /// </summary>
        private void UpdateMultiply(UIArithmetic item)
        {
            try
            {
                var factor = item.InputConnectors
                    .Select((x, n) => GetInputUnit(item, n))
                    .Where(x => x != null)
                    .Aggregate(Dimensionless, (prod, unit) => prod * unit);
                UpdateConnector(item.OutputConnectors[0], factor.Clean(new UnitFactorComparer()));
            }
            catch
            {

            }
        }

        /// <summary>
        /// Uses the units declared on the model connectors rather than anything propagated; the
        /// input's unit goes only into the map, not onto its presentation unit.
        /// </summary>
        private void UpdateLinearConversion(UIStepwiseLinearConversion item)
        {
            var inputConnector = item.InputConnectors[0];
            var outputConnector = item.OutputConnectors[0];
            if (inputConnector.InterfaceConnector.Unit != null)
            {
                _displayUnits[inputConnector.InterfaceConnector.UniqueId] = (Unit)inputConnector.InterfaceConnector.Unit;
            }
            if (outputConnector != null)
            {
                UpdateConnector(outputConnector, (Unit)outputConnector.InterfaceConnector.Unit);                
            }
        }

        private void UpdateOutput(UIOutput item)
        {
            // A two-input output always shows Percent on the first input and Hz on the second,
            // with no selection lookup.
            if (item.InputConnectors.Count == 2)
            {
                var input1 = item.InputConnectors[0];
                var input2 = item.InputConnectors[1];
                input1.PresentationUnit = _displayUnits[input1.InterfaceConnector.UniqueId] = Percent;
                input2.PresentationUnit = _displayUnits[input2.InterfaceConnector.UniqueId] = Hz;
                return;
            }

            var inputConnector = item.InputConnectors[0];
            // An input connector without a declared Unit gets no display unit.
            if (inputConnector.Unit == null)
            {
                return;
            }
            
            if (!_selectedDisplayUnits.TryGetValue(item.LanguageItem.UniqueId, out var selectedUnit))
            {
                selectedUnit = item.ToolBoxItemOutput.DisplayUnits
                    .Select(x => UnitManager.GetUnit(x))
                    .SingleOrDefault(x => x != null) ?? inputConnector.PresentationUnit;
                _selectedDisplayUnits[item.LanguageItem.UniqueId] = selectedUnit;
            }


            // Only the presentation unit is set here; the display map and downstream blocks are
            // not touched.
            if (selectedUnit != null)
            {
                item.InputConnectors[0].PresentationUnit = selectedUnit;
            }
        }

        /// <summary>
        /// Stores the unit on the connector and in the map, then continues the walk. For an
        /// Out-direction interface connector it re-evaluates the owning item through UpdateItem.
        /// Otherwise, if the connector is wired, it finds the input connector with the matching id
        /// on the destination item and repeats for it. A null unit is carried the same way.
        /// </summary>
        private void UpdateConnector(Connector connector, Unit unit)
        {
            if (connector == null)
            {
                return;
            }

            connector.PresentationUnit = _displayUnits[connector.InterfaceConnector.UniqueId] = unit;
            switch (connector.InterfaceConnector.Direction)
            {
                case Obvavia.Graph.ConnectorDirection.Output:
                    UpdateItem(Canvas.GetItem<UIItem>(connector.InterfaceConnector.Parent.UniqueId));
                    break;
                default:
                    if (connector.InterfaceConnector.IsConnected)
                    {
                        var connection = connector.InterfaceConnector.ConnectedTo;
                        var connector1 = Canvas.GetItem<UIItem>(connection.DestinationItem.UniqueId)?
                            .InputConnectors.FirstOrDefault(x => x.InterfaceConnector.UniqueId == connection.Destination.UniqueId);
                        if (connector1 != null)
                        {
                            UpdateConnector(connector1, unit);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Orders units by Factor, with null before any unit and the same reference counted as
        /// equal; it is given to Clean in UpdateMultiply and UpdateDivide.
        /// </summary>
        private struct UnitFactorComparer : IComparer<Unit>
        {
            public int Compare(Unit x, Unit y)
            {
                if (ReferenceEquals(x, y))
                {
                    return 0;
                }
                if (x is null)
                {
                    return -1;
                }
                if (y is null)
                {
                    return 1;
                }
                return x.Factor.CompareTo(y.Factor);
            }
        }
    }
}
