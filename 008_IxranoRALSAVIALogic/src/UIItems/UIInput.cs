/*
 * An input block: a signal read by the program, placed in the inputs column of the canvas.
 */
using System.Windows;
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;

namespace Ixrano.RALSAVIA.Logic.UIItems
{
    public class UIInput : UIInputOutput
    {
        public UIInput(ToolBoxItemInput toolBoxItem) : base(toolBoxItem)
        {
        }

        public UIInput(ISInput deserializedInput, ToolBoxItemInput toolBoxItem) : base(deserializedInput, toolBoxItem)
        {
        }

        public UIInput(UIInput uiInput) : base(uiInput)
        {
        }

        public ToolBoxItemInput ToolBoxItemInput => ToolBoxItem as ToolBoxItemInput;

        /// <summary>Sets the measuring range of a resistance input (matched by name).</summary>
        public void SwitchResistanceRange(Infrastructure.ResistanceRange range)
        {
            if (LanguageItem is Obvavia.LanguageModel.Inputs.IResistanceInputPin resistanceInput)
            {
                resistanceInput.ResistanceRange = (Obvavia.LanguageModel.Inputs.ResistanceRange)System.Enum.Parse(
                    typeof(Obvavia.LanguageModel.Inputs.ResistanceRange), range.ToString());
            }
        }

        protected override void Place(DesignerCanvas parent, Point position)
        {
            Top = position.Y < 0 ? 0 : position.Y;
            Left = position.X;
            if (Left > parent.StartPositionForArea2 - (ActualWidth + _connectorWidth))
                Left = parent.StartPositionForArea2 - (ActualWidth + _connectorWidth);
            if (Left < parent.StartPositionForArea1)
                Left = parent.StartPositionForArea1;
        }
    }
}
