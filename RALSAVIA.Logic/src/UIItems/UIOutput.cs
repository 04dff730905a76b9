/*
 * An output block: a signal written by the program, placed in the outputs column of the canvas.
 */
using System.Windows;
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;

namespace Ixrano.RALSAVIA.Logic.UIItems
{
    public class UIOutput : UIInputOutput
    {
        public UIOutput(ToolBoxItemOutput toolBoxItem) : base(toolBoxItem)
        {
        }

        public UIOutput(ISOutput deserializedOutput, ToolBoxItemOutput toolBoxItem) : base(deserializedOutput, toolBoxItem)
        {
        }

        public UIOutput(UIOutput uiOutput) : base(uiOutput)
        {
        }

        public ToolBoxItemOutput ToolBoxItemOutput => ToolBoxItem as ToolBoxItemOutput;

        /// <summary>Set for outputs the fault search activates on the vehicle.</summary>
        public bool ActivateOutput { get; set; }

        /// <summary>Takes over the signal type the language item's pins now carry (it follows what feeds the output).</summary>
        public void RefreshSignalType()
        {
            foreach (var connector in InputConnectors)
            {
                if (connector.InterfaceConnector != null)
                {
                    connector.SignalType = connector.InterfaceConnector.SignalType;
                }
            }
        }

        protected override void Place(DesignerCanvas parent, Point position)
        {
            Top = position.Y < 0 ? 0 : position.Y;
            Left = position.X < 0 ? 0 : position.X;
            if (!BelongsToFunctionObject && Left < parent.StartPositionForArea3)
                Left = parent.StartPositionForArea3;
            if (BelongsToFunctionObject && Left + ActualWidth > parent.ActualWidth - 30)
                Left = parent.ActualWidth - ActualWidth - 30;
        }
    }
}
