/*
 * Runs one Display step. A new information object is filled by the declared method and handed on a
 * pool task to the progress callback. The calling thread then blocks until the receiver releases
 * it, and the step always continues at the declaration's default next activity.
 */
using System;
using System.Threading;
using Ixrano.Taldanex.LogFramework;

namespace Ixrano.Taldanex.ApplicationFramework.Workflow
{
  internal class DisplayActivity : IWorkflowActivityInstance
  {
    private DisplayActivityDeclaration DisplayActivityDeclaration { get; set; }

    private readonly AutoResetEvent _wh = new AutoResetEvent(false);

    internal DisplayActivity(DisplayActivityDeclaration declaration)
    {
      this.DisplayActivityDeclaration = declaration;
    }

    #region IWorkflowActivityInstance Members

    public ActivityReference Execute(Action<IActivityProgress, IWorkflowMethod> activityProgressCallBack, IWorkflowMethod workflow, Action<IActivityProgress, IWorkflowMethod> postActivityProgressCallBack)
    {

      LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Calling activity " + this.DisplayActivityDeclaration.Id, this.GetType().Name);
      var information = this.DisplayActivityDeclaration.CreateDynamicInformationInstance();
      if (information == null)
      {
        throw new InvalidOperationException("Failed to create information object in Display activity " + this.DisplayActivityDeclaration.Id);
      }

      object[] DisplayParams = { information };
      this.DisplayActivityDeclaration.Method.Invoke(workflow, DisplayParams);

      // The argument passed to release is ignored; only the signal matters.
      DisplayActivityProgress activityProgressData = new DisplayActivityProgress(information, choice =>
      {
            _wh.Set();
       }); 

      System.Threading.Tasks.Task.Run(() => activityProgressCallBack(activityProgressData, workflow));

      // Blocks until the release delegate sets the event. A release that arrives before WaitOne is
      // not lost, because an AutoResetEvent stays signalled until a wait consumes it.
      _wh.WaitOne();
      return this.DisplayActivityDeclaration.DefaultNextActivity;
    }

    #endregion
  }
}
