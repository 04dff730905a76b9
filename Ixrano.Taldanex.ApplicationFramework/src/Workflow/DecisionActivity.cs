/*
 * Runs one Decision step. The declared method is called on the workflow with a fresh question and
 * the allowed choices, and it must return a subset of those choices. The offered choices go to the
 * progress callback on a pool task, and the calling thread blocks until a receiver releases it
 * with a chosen result. That result then picks the next activity from the declaration's table, or
 * the default if the table has no entry for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ixrano.Taldanex.LogFramework;
using System.Text;

namespace Ixrano.Taldanex.ApplicationFramework.Workflow
{
  internal class DecisionActivity : IWorkflowActivityInstance
  {
    private DecisionActivityDeclaration DecisionActivityDeclaration { get; set; }

    /// <summary>
    /// Set by the release callback, and Execute waits on it, so the step blocks until some receiver
    /// of the progress data calls ReleaseCallback.
    /// </summary>
    private readonly AutoResetEvent _wh = new AutoResetEvent(false);

    internal DecisionActivity(DecisionActivityDeclaration declaration)
    {
      this.DecisionActivityDeclaration = declaration;
    }

    #region IWorkflowActivityInstance Members

    public ActivityReference Execute(Action<IActivityProgress, IWorkflowMethod> activityProgressCallBack, IWorkflowMethod workflow, Action<IActivityProgress, IWorkflowMethod> postActivityProgressCallBack)
    {
      LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Calling activity " + this.DecisionActivityDeclaration.Id, this.GetType().Name);
      Question questionInstance = this.DecisionActivityDeclaration.CreateQuestionInstance();
      object[] DecisionParams = { questionInstance, this.DecisionActivityDeclaration.Choices };
      IEnumerable<ActivityResult> choices = this.DecisionActivityDeclaration.Method.Invoke(workflow, DecisionParams) as IEnumerable<ActivityResult>;

      if (choices == null)
      {
        throw new InvalidOperationException("No available choices in Decision " + this.DecisionActivityDeclaration.Id);
      }

      // Except is a set difference, so any returned choice missing from the declared list ends up
      // here, e.g. returning C when only A and B are declared.
      var noMatch = choices.Except(this.DecisionActivityDeclaration.Choices).ToList();
      if (noMatch.Any())
      {
        StringBuilder missingChoice = new StringBuilder();
        foreach (ActivityResult missmatch in noMatch)
        {
          missingChoice.Append(missmatch.ToString() + " ");
        }
        throw new InvalidOperationException("Decision " + this.DecisionActivityDeclaration.Id + " returned choices that were not declared as allowed choices: " + missingChoice.ToString());
      }

      ActivityResult res = ActivityResult.Unknown;
      DecisionActivityProgress activityProgressData = new DecisionActivityProgress(this.DecisionActivityDeclaration.Choices, choices, questionInstance)
      {
        ReleaseCallback = choice =>
        {
          res = choice;
          _wh.Set();
        }
      };
      // The callback runs on a pool task while this thread waits. The event stays set if release
      // comes first, so the order of Set and WaitOne does not matter.
      System.Threading.Tasks.Task.Run(() => activityProgressCallBack(activityProgressData, workflow));
      _wh.WaitOne();

      ActivityReference nextActivity;
      // A table entry wins. A chosen result with no entry falls back to the default, and with
      // neither the step fails.
      if (this.DecisionActivityDeclaration.NextActivities.TryGetValue(res, out nextActivity))
      {
          return nextActivity;
      }

      ActivityReference defaultNextAct = this.DecisionActivityDeclaration.DefaultNextActivity;
      if (defaultNextAct != null)
      {
          nextActivity = defaultNextAct;
      }
      else
      {
          throw new InvalidOperationException("Failed to evaluate Next Activity " + this.DecisionActivityDeclaration.Id + ". No matching NextActivity and no DefaultNextActivity.");
      }

      return nextActivity;
    }

    #endregion
  }
}
