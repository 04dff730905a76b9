/*
 * Maps an ExecutionHandlerType to a newly created IExecutionHandler, so each call returns a fresh
 * handler instead of a shared one.
 */
using Ixrano.RALSAVIA.Communication.Interface;
using Ixrano.RALSAVIA.Infrastructure.Communication.Diagnostic;
using System;

namespace Ixrano.RALSAVIA.Communication.Execution
{
    class ExecutionHandlerFactory
    {
        public static IExecutionHandler CreateExecutionHandler(ExecutionHandlerType executionHandlerType)
        {
            switch (executionHandlerType)
            {
                case ExecutionHandlerType.Wcf:
                    return new WCFExecutionHandler();
                // Any other value, including an integer cast to the enum that matches no member,
                // fails at once with ArgumentException.
                default:
                    throw new ArgumentException("No support for execution handler type " + executionHandlerType.ToString());
            }
        }
    }
}
