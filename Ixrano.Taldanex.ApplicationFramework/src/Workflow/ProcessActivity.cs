/*
 * Runs a Process step synchronously on the calling thread. A fresh progress object is wrapped and
 * passed to the progress callback, so the receiver holds it before the declared method runs with
 * it. The returned result is stored on the wrapper and the optional post callback is invoked. Only
 * then is the result checked against the allowed values and mapped to the next activity or the
 * default.
 */
using System;
using System.Linq;
using Ixrano.Taldanex.LogFramework;

namespace Ixrano.Taldanex.ApplicationFramework.Workflow
{
  internal class ProcessActivity : IWorkflowActivityInstance
  {
    private ProcessActivityDeclaration ProcessActivityDeclaration { get; set; }

    internal ProcessActivity(ProcessActivityDeclaration declaration)
    {
      this.ProcessActivityDeclaration = declaration;
    }

    #region IWorkflowActivityInstance Members

    public ActivityReference Execute(Action<IActivityProgress, IWorkflowMethod> activityProgressCallBack, IWorkflowMethod workflow, Action<IActivityProgress, IWorkflowMethod> postActivityProgressCallBack)
    {
      ActivityResult[] checkValues = this.ProcessActivityDeclaration.AllowedReturnValues;
      ProgressInformation progressInfo = this.ProcessActivityDeclaration.CreateProgressInformationInstance();

      ProcessActivityProgress processActivityProgress = new ProcessActivityProgress(progressInfo);
      // Called directly, not on a task, so the method below does not start until this callback
      // returns.
      activityProgressCallBack(processActivityProgress, workflow);

      LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Calling activity " + this.ProcessActivityDeclaration.Id, this.GetType().Name);

      object[] processParams = { progressInfo };
      ActivityResult? result = this.ProcessActivityDeclaration.Method.Invoke(workflow, processParams) as ActivityResult?;

      if (result == null)
      {
        throw new InvalidOperationException("Method " + this.ProcessActivityDeclaration.Id + " declared to be of type Process was expected to return an ActivityResult");
      }
      processActivityProgress.Result = result.Value;

      // The post callback may be null, and it sees the result before that result is checked
      // against AllowedReturnValues.
      if (postActivityProgressCallBack != null)
      {
        postActivityProgressCallBack(processActivityProgress, workflow);
      }

      LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Result from activity " + this.ProcessActivityDeclaration.Id + " " + result, this.GetType().Name);
      // A result outside the declared list, e.g. C when only A and B are allowed, fails even
      // though the post callback has already run.
      if (!checkValues.Any(v => v == result))
      {
        throw new InvalidOperationException("Return value from Process activity " + this.ProcessActivityDeclaration.Id + " did not match allowed return values");
      }

      ActivityReference nextActivity;
      if (!this.ProcessActivityDeclaration.NextActivities.TryGetValue(result.Value, out nextActivity))
      {
        if (this.ProcessActivityDeclaration.DefaultNextActivity != null)
        {
          nextActivity = this.ProcessActivityDeclaration.DefaultNextActivity;
        }
        else
        {
          throw new InvalidOperationException("Failed to evaluate Next Activity. No matching NextActivity and no DefaultNextActivity in " + this.ProcessActivityDeclaration.Id);
        }
      }

      if (nextActivity == null)
      {
        throw new InvalidOperationException("Failed to evaluate Next Activity.");
      }

      return nextActivity;
    }

    #endregion
  }
}
