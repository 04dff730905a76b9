/*
 * Runs a nested workflow as one step of a parent workflow, then chooses the parent's next step
 * from the nested workflow's result. Execute builds a fresh sub workflow from the declaration and
 * calls the declared method on the parent so that it can hand values over. It then starts the sub
 * workflow through WorkflowEngine.Start and blocks on an AutoResetEvent until the error callback
 * or the completion callback sets it. An exception captured by the error callback is rethrown
 * here. Otherwise the result must be one of AllowedReturnValues and is mapped through
 * NextActivities, with DefaultNextActivity as the fallback.
 */
using Ixrano.Taldanex.LogFramework;

using System;
using System.Linq;
using System.Threading;

namespace Ixrano.Taldanex.ApplicationFramework.Workflow
{
    internal class SubroutineActivity : IWorkflowActivityInstance
    {
        /// <summary>
        /// Supplies Id, Method, the sub workflow factory, the allowed results and the transitions;
        /// the constructor sets it once.
        /// </summary>
        private SubroutineActivityDeclaration SubroutineActivityDeclaration { get; set; }
        /// <summary>
        /// Starts unsignalled and is set by either completion callback given to
        /// WorkflowEngine.Start, so WaitOne below returns only after the sub workflow has reported
        /// its end; it is shared by every Execute call on this instance.
        /// </summary>
        private readonly AutoResetEvent _wh = new AutoResetEvent(false);
        internal SubroutineActivity(SubroutineActivityDeclaration declaration)
        {
            this.SubroutineActivityDeclaration = declaration;
        }

        public ActivityReference Execute(Action<IActivityProgress, IWorkflowMethod> activityProgressCallBack, IWorkflowMethod workflow, Action<IActivityProgress, IWorkflowMethod> postActivityProgressCallBack)
        {
            LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent(
                "Calling activity " + SubroutineActivityDeclaration.Id, GetType().Name);

            // A new sub workflow instance is created on every Execute call, so no state carries
            // over between calls.
            IWorkflowMethod subWf = SubroutineActivityDeclaration.CreateSubworkflowInstance();
            //Execute the method in order to transfer potential parameters to the subworkflow
            SubroutineActivityDeclaration.Method.Invoke(workflow, new object[] { subWf });
            Type workflowType = subWf.GetType();
            if (workflowType == null)
            {
                throw new InvalidOperationException(
                    "Failed to start sub workflow referred to by " + SubroutineActivityDeclaration.Id + ". No workflow provided or type unsupported.");
            }
            //Now, invoke the sub workflow 
            ActivityResult subroutineResult = ActivityResult.Unknown;
            // The lambdas below capture and write these locals, and they are read only after
            // WaitOne has returned.
            Exception exceptionThrownBySubWorkflow = null;
            ActivityReference nextActivity;
            try
            {

                LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent(
                $"Starting subroutine {SubroutineActivityDeclaration.Id} if type {subWf.GetType().Name}");
                // The parent's progress callback is passed on, so progress of the sub workflow
                // reaches the same listener; the third argument receives the end exception and the
                // fourth receives the result.
                WorkflowEngine.Start(subWf, activityProgressCallBack, (exc, wfm) =>
                {
                    if (exc != null)
                    {
                        LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent(
                        $"Ended with exception in Workflow engine when executing subroutine {SubroutineActivityDeclaration.Id} of type {workflowType.Name}: {exc.Message}", GetType().Name);
                    }
                    // Stored even when null; a null value here means no exception is rethrown
                    // after the wait.
                    exceptionThrownBySubWorkflow = exc;
                    _wh.Set();
                }, (result, wfm) =>
                {
                    subroutineResult = result;
                    LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent(
                    $"Finished subroutine {workflowType.Name} with result {subroutineResult}");
                    _wh.Set();
                }, null, null);
                // WaitOne has no timeout, so Execute stays blocked until one of the two callbacks
                // calls Set.
                _wh.WaitOne();
            }
            catch (AggregateException ex)
            {
                // Only AggregateException is logged here; the bare throw keeps its stack trace,
                // and other exception types from Start pass through without this log entry.
                LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent(
                $"Unexpected exception in Workflow engine when executing subroutine {SubroutineActivityDeclaration.Id}: {ex.Message}", GetType().Name);
                throw;
            }

            if (exceptionThrownBySubWorkflow != null)
                throw exceptionThrownBySubWorkflow; //Ouch - exception thrown by subworkflow
            LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent(
                "Result from activity " + SubroutineActivityDeclaration.Id + ": " + subroutineResult.ToString(), GetType().Name);
            // Example: with AllowedReturnValues {A, B} and result A, NextActivities[A] is returned
            // if present, else DefaultNextActivity, else an exception. If only the error callback
            // fired with a null exception, the result is still Unknown and passes only when
            // Unknown is allowed.
            if (SubroutineActivityDeclaration.AllowedReturnValues.Any(v => v.Equals(subroutineResult)))
            {
                if (SubroutineActivityDeclaration.NextActivities.TryGetValue(
                    subroutineResult, out nextActivity))
                    return nextActivity;
                if (SubroutineActivityDeclaration.DefaultNextActivity != null)
                {
                    return SubroutineActivityDeclaration.DefaultNextActivity;
                }
                throw new InvalidOperationException(
                    "Failed to evaluate next Activity. No matching NextActivity and no DefaultNextActivity.");
            }
            throw new InvalidOperationException("The sub workflow " + workflowType.Name + " referred to by Subroutine activity returned a value not allowed by subroutine: " + subroutineResult.ToString());
        }

        /// <summary>
        /// Fixed label identifying this activity kind.
        /// </summary>
        public string Type => "Subroutine";
    }
}
