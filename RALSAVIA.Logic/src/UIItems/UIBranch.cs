/*
 * Defines the branch operator block, whose three constructors all end by fixing its connector
 * limits at exactly one input and two to ten outputs.
 */
using System.Windows;
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;

namespace Ixrano.RALSAVIA.Logic.UIItems
{
    public class UIBranch : UIOperator
    {
        #region Constructor

        static UIBranch()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(UIBranch), new FrameworkPropertyMetadata(typeof(UIBranch)));
        }

        public UIBranch(ISOperator deserializedOperator, ToolBoxItem toolBoxItem) : base(deserializedOperator,
            toolBoxItem)
        {
            Initialize();
        }

        public UIBranch(ToolBoxItem type) : base(type)
        {
            Initialize();
        }

        public UIBranch(UIBranch uiBranch) : base(uiBranch)
        {
            Initialize();
        }

        /// <summary>
        /// This runs after the base constructor on every path, so these limits are what the block
        /// ends up with.
        /// </summary>
        private void Initialize()
        {
            _maxOutputConnectors = 10;

            _maxInputConnectors = 1;
            _minInputConnectors = 1;
            _minOutputConnectors = 2;
        }

        #endregion Constructor
    }
}
