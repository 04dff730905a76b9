/*
 * Base of the operator blocks that carry a digital state (set/reset, toggle, push button): the
 * state is read and preset by the simulations.
 */
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;

namespace Ixrano.RALSAVIA.Logic.UIItems
{
    public abstract class UIOperatorWithDigitalState : UIOperator
    {
        protected UIOperatorWithDigitalState(ToolBoxItem toolBoxItem) : base(toolBoxItem)
        {
            InternalState = new InternalDigitalState(this);
            Initialize();
        }

        protected UIOperatorWithDigitalState(ISOperator deserializedOperator, ToolBoxItem toolBoxItem) : base(deserializedOperator, toolBoxItem)
        {
            InternalState = new InternalDigitalState(this);
            Initialize();
        }

        protected UIOperatorWithDigitalState(UIOperatorWithDigitalState item) : base(item)
        {
            InternalState = new InternalDigitalState(this) { State = item.InternalState.State };
            Initialize();
        }

        public InternalDigitalState InternalState { get; }

        /// <summary>How a simulation presets the state: forced active, forced inactive or left to the program.</summary>
        private EvaluationState _evaluationStateForOperator = EvaluationState.SetState;

        public EvaluationState EvaluationStateForOperator
        {
            get { return _evaluationStateForOperator; }
            set
            {
                _evaluationStateForOperator = value;
                RaiseItemUpdated();
                RaiseToolBoxItemChanged();
            }
        }

        protected virtual void Initialize()
        {
        }
    }
}
