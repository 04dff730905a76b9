/*
 * Contract for running an action under a handler's own exception logging and translation.
 */
using System;

namespace Ixrano.RALSAVIA.Communication.Interface
{
    interface IExecutionHandler
    {
        void Execute(Action actionToExecute);
    }
}
