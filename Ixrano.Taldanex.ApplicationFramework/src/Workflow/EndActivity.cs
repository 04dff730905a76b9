/*
 * Runs a terminal step. The declared parameterless method is invoked, its result is logged and
 * stored on the workflow, and null is returned so no further activity follows.
 */
using System;
using System.Linq;
using Ixrano.Taldanex.LogFramework;

namespace Ixrano.Taldanex.ApplicationFramework.Workflow
{
  internal class EndActivity : IWorkflowActivityInstance
  {
    private EndActivityDeclaration EndActivityDeclaration { get; set; }

    internal EndActivity(EndActivityDeclaration declaration)
    {
      this.EndActivityDeclaration = declaration;
    }

    #region IWorkflowActivityInstance Members

    public ActivityReference Execute(Action<IActivityProgress, IWorkflowMethod> activityProgressCallBack, IWorkflowMethod workflow, Action<IActivityProgress, IWorkflowMethod> postActivityProgressCallBack)
    {
      // If the invocation returns null or a value that is not an ActivityResult, the default
      // ActivityResult is recorded instead of failing.
      var result = this.EndActivityDeclaration.Method.Invoke(workflow, null) as ActivityResult? ?? default(ActivityResult);
      LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Result from activity " + this.EndActivityDeclaration.Id + " " + result, this.GetType().Name);
      workflow.Result = result;
      return null;
    }

    public string Type { get { return this.GetType().Name; } }

    #endregion
  }
}
