/*
 * Delegate type for callbacks that receive a single ToolBoxItem from the logic layer.
 */
using Ixrano.RALSAVIA.Logic.ToolBoxItems;

namespace Ixrano.RALSAVIA.Application.ViewModels.Operator
{
    public delegate void SelectedItem(ToolBoxItem toolboxItem);
}
