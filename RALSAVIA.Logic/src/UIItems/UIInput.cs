/*
 * An input block: a signal read by the program, placed in the inputs column of the canvas.
 */
using System.Windows;
using System.Windows.Input;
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

        /// <summary>
        /// In simulation a click on a digital input flips its drawn state and raises ItemUpdated,
        /// which the interactive simulation reads back through the first output connector.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (SimulationMode && PossibleToChangeEvaluationState && !IsAnalog && !IsInstrument && OutputConnectors.Count > 0)
            {
                OutputConnectors[0].GraphicalState = OutputConnectors[0].GraphicalState == GraphicalState.Active ? GraphicalState.NotActive : GraphicalState.Active;
                RaiseItemUpdated();
            }

            base.OnMouseLeftButtonDown(e);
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
