/*
 * A named category of a toolbox tree holding sub-categories and toolbox items.
 */
using System.Collections.ObjectModel;

namespace Ixrano.RALSAVIA.Logic.ToolBoxItems
{
    public class HierArchicalCategory : CategoryBase
    {
        public HierArchicalCategory(string name)
        {
            Name = name;
            Categories = new ObservableCollection<CategoryBase>();
        }

        public string Name { get; set; }

        /// <summary>The text shown for the category.</summary>
        public string CategoryText => Name;

        /// <summary>Adds a child node and makes this category its parent.</summary>
        public void Add(CategoryBase category)
        {
            category.Parent = this;
            Categories.Add(category);
        }

        public override string ToString() => Name;
    }
}
