/*
 * Extends a position snapshot with a function object's expanded state, which is restored after the
 * position; the overload taking another canvas is not overridden and restores only the position.
 */
using System.Windows.Controls;
using Ixrano.RALSAVIA.Logic.UIItems;

namespace Ixrano.RALSAVIA.Logic.Snapshot
{
    internal class FunctionObjectSnapshotItem : SnapshotItem
    {
        private readonly UIFunctionObject _uiFunctionObject;

        public FunctionObjectSnapshotItem(UIFunctionObject uiFunctionObject) : base(uiFunctionObject)
        {
            _uiFunctionObject = uiFunctionObject;
            this.IsExpanded = uiFunctionObject.IsExpanded;
        }

        public bool IsExpanded { get; }

        public override void RestoreToSnapshot()
        {
            base.RestoreToSnapshot();
            _uiFunctionObject.IsExpanded = IsExpanded;
        }
    }
}
