/*
 * Runs a one-argument callback for progress reporting: the base class fires it on the thread pool
 * and returns at once, while SynchronousActionRunner calls it directly on the caller's thread.
 */
using System;

namespace Ixrano.Taldanex.UpdateFramework.Common
{
    internal class ActionRunner<T>
    {
        public virtual void Run(Action<T> action, T data)
        {
            System.Threading.Tasks.Task.Run(() => action(data));
        }
    }

    internal class SynchronousActionRunner<T> : ActionRunner<T>
    {
        public override void Run(Action<T> action, T data)
        {
            action.Invoke(data);
        }
    }
}
