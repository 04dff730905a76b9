using System;
using System.Collections.Generic;

namespace Ixrano.Taldanex.ApplicationFramework.Workflow
{
    /// <summary>
    /// Outcome of an activity; also the choices of decisions and the allowed returns of processes and subroutines.
    /// </summary>
    public enum ActivityResult
    {
        Unknown,
        Ok,
        Yes,
        No,
        Cancel,
        Failed
    }

    public enum Importance
    {
        Low,
        Normal,
        High
    }

    public enum DynType
    {
        Information,
        Warning,
        Error
    }

    /// <summary>
    /// A workflow: a class whose attributed methods are its activities. The end activity stores the outcome in Result.
    /// </summary>
    public interface IWorkflowMethod
    {
        ActivityResult Result { get; set; }
    }

    /// <summary>
    /// Created for each Process activity and handed to its method, which fills it in while it runs.
    /// </summary>
    public abstract class ProgressInformation
    {
    }

    public interface IActivityProgress
    {
        string LogMessage { get; }
        ActivityResult Result { get; }
    }

    public interface IDecisionActivityProgress : IActivityProgress
    {
        Question Question { get; }
        IEnumerable<ActivityResult> OriginalChoices { get; }
        IEnumerable<ActivityResult> AvailableChoices { get; }
        void ResumeWithChoice(ActivityResult choice);
    }

    public interface IProcessActivityProgress : IActivityProgress
    {
        ProgressInformation ProgressInformation { get; }
    }

    public interface IDisplayActivityProgress : IActivityProgress
    {
        DynInformation Information { get; }
        void Resume();
    }

    internal interface IWorkflowActivityDeclaration
    {
        string Id { get; }
        string Type { get; }
        IEnumerable<ActivityReference> ReferencedActivities { get; }
        ActivityReference DefaultNextActivity { get; }
    }

    internal interface IWorkflowActivityInstance
    {
        ActivityReference Execute(Action<IActivityProgress, IWorkflowMethod> activityProgressCallBack, IWorkflowMethod workflow, Action<IActivityProgress, IWorkflowMethod> postActivityProgressCallBack);
    }
}
