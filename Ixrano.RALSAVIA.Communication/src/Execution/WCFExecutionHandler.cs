/*
 * Runs an action and logs any exception it throws as a serious event before letting it propagate.
 * WCF communication failures are wrapped in this project's own CommunicationException, with the
 * original kept as the inner exception.
 */
using Ixrano.RALSAVIA.Communication.Interface;
using Ixrano.Taldanex.LogFramework;
using System;
using IxranoCommunicationExceptions = Ixrano.RALSAVIA.Communication.Exceptions;

namespace Ixrano.RALSAVIA.Communication.Execution
{
    class WCFExecutionHandler : IExecutionHandler
    {
        public void Execute(Action actionToExecute)
        {
            try
            {
                actionToExecute();
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent(e.Message);
                throw new IxranoCommunicationExceptions.CommunicationException("Communication exception while invoking action", e);
            }
            catch (Exception e)
            {
                LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent(e.Message);

                // A bare throw rethrows every other exception unchanged, with its original stack
                // trace.
                throw;
            }
        }
    }
}
