/*
 * Answers, for the toolbox, how the project uses a toolbox item: whether any scheme holds it, on
 * which schemes it has errors, which physical pins are in use, and which output type a two-way
 * output pin currently takes. It also keeps the items' scheme/alias records in step with the
 * schemes.
 */
using System.Collections.Generic;
using System.Linq;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Logic.UIItems;

namespace Ixrano.RALSAVIA.Logic.ToolBoxItems
{
    public class ToolBoxItemStatusManager
    {
        private readonly Project _project;

        /// <summary>The type an output pin had before the project first resolved it.</summary>
        private readonly Dictionary<ToolBoxItemOutput, ItemType> _originalOutputPinTypes = new Dictionary<ToolBoxItemOutput, ItemType>();

        public ToolBoxItemStatusManager(Project project)
        {
            _project = project;
        }

        public bool AreAliasesHidden { get; private set; }

        private IEnumerable<DesignerCanvas> Canvases => _project.SchemesAndStatuses.Select(s => s.DesignerCanvas);

        private IEnumerable<UIItem> UsesOf(ToolBoxItem item) => Canvases.SelectMany(c => c.GetAllUIItems()).Where(i => i.ToolBoxItem == item);

        /// <summary>True when a block of the item is on any scheme.</summary>
        public bool GetIfItemIsUsed(ToolBoxItem item)
        {
            return item != null && (item.UsedInSchemes.Count > 0 || UsesOf(item).Any());
        }

        /// <summary>True when a block of the item on the named scheme has language errors.</summary>
        public bool GetIfItemHasErrors(ToolBoxItem item, string schemeName)
        {
            var canvas = _project.GetDesignerCanvas(schemeName);
            return canvas != null && canvas.GetAllUIItems().Where(i => i.ToolBoxItem == item)
                       .Any(i => i.LanguageItem != null && i.LanguageItem.HasErrors);
        }

        /// <summary>The input and output pins of the control unit used on any scheme, each once.</summary>
        public List<ToolBoxItemInputOutput> GetAllPhysicalPinsInUse()
        {
            return Canvases.SelectMany(c => c.GetAllPinsInUseOnCanvas()).Distinct().ToList();
        }

        /// <summary>
        /// A pin that can be digital or analogue (or value) takes the kind its blocks use: analogue
        /// (value) when a block carries an analogue signal, else digital; unused it keeps its own type.
        /// </summary>
        public ItemType GetItemTypeOfOutputPin(ToolBoxItemOutput outputPin)
        {
            if (!_originalOutputPinTypes.TryGetValue(outputPin, out var originalType))
            {
                originalType = outputPin.ItemType;
                _originalOutputPinTypes[outputPin] = originalType;
            }

            var uses = UsesOf(outputPin).OfType<UIOutput>().ToList();
            if (uses.Count == 0)
            {
                return originalType;
            }

            switch (originalType)
            {
                case ItemType.DIGITAL_OR_ANALOG_OUTPUT:
                    return uses.Any(u => u.IsAnalog) ? ItemType.ANALOG_OUTPUT : ItemType.DIGITAL_OUTPUT;
                case ItemType.DIGITAL_OR_VALUE_OUTPUT:
                    return uses.Any(u => u.IsAnalog) ? ItemType.VALUE_OUTPUT : ItemType.DIGITAL_OUTPUT;
                default:
                    return originalType;
            }
        }

        /// <summary>Brings the item's scheme records in line with the schemes that hold it.</summary>
        public void UpdateStatus(ToolBoxItem item)
        {
            if (item == null)
            {
                return;
            }

            foreach (var canvas in Canvases.ToList())
            {
                bool used = canvas.GetAllUIItems().Any(i => i.ToolBoxItem == item);
                if (used && !item.UsedInSchemes.ContainsKey(canvas.SchemaName ?? string.Empty))
                {
                    item.AddUsedInScheme(canvas.SchemaName ?? string.Empty, canvas.SchemaNameAlias);
                }
                else if (!used && canvas.SchemaName != null && item.UsedInSchemes.ContainsKey(canvas.SchemaName))
                {
                    item.RemoveUsedInScheme(canvas.SchemaName);
                }
            }

            item.RefreshUsage();
        }

        /// <summary>Writes the new alias into the record of every item used on the scheme.</summary>
        public void UpdateSchemeNameAlias(string schemeName, string schemeNameAlias)
        {
            if (schemeName == null)
            {
                return;
            }

            foreach (var item in Canvases.SelectMany(c => c.GetAllUIItems()).Select(i => i.ToolBoxItem).Where(t => t != null).Distinct())
            {
                if (item.UsedInSchemes.ContainsKey(schemeName))
                {
                    item.AddUsedInScheme(schemeName, schemeNameAlias);
                }
            }
        }

        public void HideAliases(bool hideAliases)
        {
            AreAliasesHidden = hideAliases;
            var items = _project.ItemManager?.AllItems ?? Enumerable.Empty<ToolBoxItem>();
            foreach (var item in items)
            {
                item.ShowAlias = !hideAliases;
            }
        }
    }
}
