/*
 * Runs a Generic step. The declared parameterless method is invoked on the workflow and must
 * return an ActivityResult, which then selects the next activity. A declaration with neither a
 * next table nor a default is treated as terminal: the result is stored on the workflow and null
 * is returned.
 */
using System;
using System.Linq;
using Ixrano.Taldanex.LogFramework;

namespace Ixrano.Taldanex.ApplicationFramework.Workflow
{
  internal class GenericActivity : IWorkflowActivityInstance
  {
    private GenericActivityDeclaration GenericActivityDeclaration { get; set; }

    internal GenericActivity(GenericActivityDeclaration declaration)
    {
      this.GenericActivityDeclaration = declaration;
    }

    #region IWorkflowActivityInstance Members

    public ActivityReference Execute(Action<IActivityProgress, IWorkflowMethod> activityProgressCallBack, IWorkflowMethod workflow, Action<IActivityProgress, IWorkflowMethod> postActivityProgressCallBack)
    {
      if (workflow == null)
      {
        throw new ArgumentNullException("workflow");
      }
      LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Calling activity " + this.GenericActivityDeclaration.Id, this.GetType().Name);
      // Casting with as ActivityResult? gives null for a null return or any other type, and the
      // check below turns that into an exception.
      ActivityResult? result = this.GenericActivityDeclaration.Method.Invoke(workflow, null) as ActivityResult?;

      if (result == null)
      {
        throw new InvalidOperationException("Method " + this.GenericActivityDeclaration.Id + " declared to be of type Generic was expected to return an ActivityResult");
      }

      LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Result from activity " + this.GenericActivityDeclaration.Id + " " + result, this.GetType().Name);
      // With no targets at all, the result becomes the workflow's result and null signals the end,
      // as EndActivity does.
      if (!this.GenericActivityDeclaration.NextActivities.Any() && this.GenericActivityDeclaration.DefaultNextActivity == null)
      {
        workflow.Result = result.Value;
        return null;
      }
      
      ActivityReference nextActivity;
      // A table entry wins. Otherwise the default is used, and when entries exist but none matches
      // and there is no default, the step fails.
      if (this.GenericActivityDeclaration.NextActivities.TryGetValue(result.Value, out nextActivity))
      {
          return nextActivity;
      }
      
      if (this.GenericActivityDeclaration.DefaultNextActivity != null)
      {
          nextActivity = this.GenericActivityDeclaration.DefaultNextActivity;
      }
      else
      {
          throw new InvalidOperationException("Failed to evaluate Next Activity. No matching NextActivity and no DefaultNextActivity in activity " + this.GenericActivityDeclaration.Id);
      }

      return nextActivity;
    }

    #endregion
  }
}
