/*
 * An entry of the toolbox: a signal, operator or function object the user can drop on a canvas.
 * It holds the language manager item (BicItem) it stands for, its presentation texts and the
 * schemes (with their aliases) it is used in.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Obvavia.Graph;
using Ixrano.RALSAVIA.Infrastructure;

namespace Ixrano.RALSAVIA.Logic.ToolBoxItems
{
    public class ToolBoxItem : CategoryBase
    {
        private string _userDefinedName = string.Empty;
        private string _originalPresentationText;
        private bool _isLocked;
        private bool _showDescription;

        public ToolBoxItem(string name, ItemType itemType, IItem bicItem)
        {
            Name = name;
            ItemType = itemType;
            BicItem = bicItem;
            _originalPresentationText = name;
        }

        public string Name { get; }

        public ItemType ItemType { get; set; }

        /// <summary>The language manager item this entry stands for (template for the items put on a schema).</summary>
        public IItem BicItem { get; set; }

        public string Description { get; set; }

        public string GroupDescription { get; set; }

        public HierArchicalCategory HierArchicalCategory => Parent as HierArchicalCategory;

        public List<UserFunction> UserFunctions { get; } = new List<UserFunction>();

        /// <summary>Scheme name -> alias of the item in that scheme.</summary>
        public Dictionary<string, string> UsedInSchemes { get; } = new Dictionary<string, string>();

        /// <summary>The schemes of <see cref="UsedInSchemes"/>, for the toolbox item's scheme menu.</summary>
        public ObservableCollection<SchemeInformation> UsedInSchemesList =>
            new ObservableCollection<SchemeInformation>(UsedInSchemes.Select(s => new SchemeInformation(s.Key, s.Value)));

        /// <summary>Set whenever a scheme is added to or removed from <see cref="UsedInSchemes"/>.</summary>
        public bool UsedInSchemesListChanged { get; set; }

        public string UserDefinedName
        {
            get { return _userDefinedName; }
            set
            {
                _userDefinedName = value ?? string.Empty;
                OnPropertyChanged();
                OnPropertyChanged(nameof(PresentationText));
            }
        }

        public string OriginalPresentationText
        {
            get { return _originalPresentationText; }
            set
            {
                _originalPresentationText = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(PresentationText));
            }
        }

        /// <summary>The user-defined name when one is given, else the original text.</summary>
        public string PresentationText
        {
            get { return string.IsNullOrEmpty(UserDefinedName) ? OriginalPresentationText : UserDefinedName; }
            set { UserDefinedName = value; }
        }

        public string ToolTip => string.IsNullOrEmpty(Description) ? PresentationText : Description;

        public bool IsLocked
        {
            get { return _isLocked; }
            set { _isLocked = value; OnPropertyChanged(); }
        }

        public bool ShowDescription
        {
            get { return _showDescription; }
            set { _showDescription = value; OnPropertyChanged(); }
        }

        public bool HasAlias => UsedInSchemes.Values.Count > 0;

        /// <summary>False while the user hides the scheme aliases shown with the item.</summary>
        public bool ShowAlias
        {
            get { return _showAlias; }
            set { _showAlias = value; OnPropertyChanged(); }
        }

        private bool _showAlias = true;

        /// <summary>Tells the bindings that the item's usage (and so its used/unused look) changed.</summary>
        /// <summary>Drops the user-defined name, so the original presentation text is shown again.</summary>
        public void Reset()
        {
            UserDefinedName = string.Empty;
        }

        public void RefreshUsage()
        {
            OnPropertyChanged(nameof(UsedInSchemes));
            OnPropertyChanged(nameof(UsedInSchemesList));
            OnPropertyChanged(nameof(HasAlias));
        }

        public void AddUsedInScheme(string schemeName, string alias)
        {
            UsedInSchemes[schemeName] = alias;
            UsedInSchemesListChanged = true;
            OnPropertyChanged(nameof(UsedInSchemes));
            OnPropertyChanged(nameof(UsedInSchemesList));
        }

        public void RemoveUsedInScheme(string schemeName)
        {
            if (UsedInSchemes.Remove(schemeName))
            {
                UsedInSchemesListChanged = true;
                OnPropertyChanged(nameof(UsedInSchemes));
                OnPropertyChanged(nameof(UsedInSchemesList));
            }
        }

        public override string ToString() => PresentationText;
    }
}
