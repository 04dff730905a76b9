/*
 * A node of the toolbox trees (palette, signal trees, search results): a category or, as a leaf, a
 * toolbox item.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Ixrano.RALSAVIA.Logic.ToolBoxItems
{
    public abstract class CategoryBase : INotifyPropertyChanged, IComparable<CategoryBase>, IComparable
    {
        private bool _isSelected;
        private bool _isExpanded;

        public event PropertyChangedEventHandler PropertyChanged;

        public CategoryBase Parent { get; set; }

        /// <summary>Child nodes; null for a leaf.</summary>
        public ObservableCollection<CategoryBase> Categories { get; protected set; }

        /// <summary>Set for nodes taken over from imported signal definitions.</summary>
        public bool Imported { get; set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; OnPropertyChanged(); }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set { _isExpanded = value; OnPropertyChanged(); }
        }

        /// <summary>Orders nodes by their text (search results).</summary>
        public int CompareTo(CategoryBase other)
        {
            return string.Compare(ToString(), other?.ToString(), StringComparison.CurrentCultureIgnoreCase);
        }

        public int CompareTo(object obj)
        {
            return CompareTo(obj as CategoryBase);
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
