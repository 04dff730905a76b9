/*
 * A named category of a toolbox tree holding sub-categories and toolbox items.
 */
using System.Collections.ObjectModel;

namespace Ixrano.RALSAVIA.Logic.ToolBoxItems
{
    public class HierArchicalCategory : CategoryBase
    {
        private bool _isExpanded;

        public HierArchicalCategory(string name)
        {
            Name = name;
            Categories = new ObservableCollection<CategoryBase>();
        }

        public string Name { get; set; }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set { _isExpanded = value; OnPropertyChanged(); }
        }

        /// <summary>Adds a child node and makes this category its parent.</summary>
        public void Add(CategoryBase category)
        {
            category.Parent = this;
            Categories.Add(category);
        }

        public override string ToString() => Name;
    }
}
