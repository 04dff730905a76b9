/*
 * Base of the operator blocks that carry an analog state (timers, constants, pulse generators,
 * sample and hold): the state is a measure with a unit that simulations read and write.
 */
using System.Windows;
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;
using Ixrano.Units;

namespace Ixrano.RALSAVIA.Logic.UIItems
{
    public abstract class UIOperatorWithAnalogState : UIOperator
    {
        protected UIOperatorWithAnalogState(ToolBoxItem toolBoxItem) : base(toolBoxItem)
        {
            InternalState = new InternalAnalogState(this);
        }

        protected UIOperatorWithAnalogState(ISOperator deserializedOperator, ToolBoxItem toolBoxItem) : base(deserializedOperator, toolBoxItem)
        {
            InternalState = new InternalAnalogState(this);
        }

        protected UIOperatorWithAnalogState(UIOperatorWithAnalogState item) : base(item)
        {
            InternalState = new InternalAnalogState(this);
            InternalState.Update(item.InternalState.State, item.InternalState.Unit, false);
        }

        public InternalAnalogState InternalState { get; }

        /// <summary>Sets the unit of the state (null: dimensionless) without notifying.</summary>
        protected void Initialize(Unit unit)
        {
            InternalState.Update(InternalState.State, unit, false);
        }

        public virtual void OnStateUpdated()
        {
        }
    }
}
