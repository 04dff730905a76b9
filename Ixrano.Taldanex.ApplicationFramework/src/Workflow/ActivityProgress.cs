using System;
using System.Collections.Generic;
namespace Ixrano.Taldanex.ApplicationFramework.Workflow {
    /// <summary>
    /// Progress of an activity in workflow.
    /// </summary>
    internal abstract class ActivityProgress : IActivityProgress
    {
        /// <summary>
        /// Message that should be passed to log.
        /// </summary>
        public string LogMessage { get; internal set; }

        /// <summary>
        /// The result of a finished activity progress.
        /// </summary>
        public ActivityResult Result { get; internal set; }
    }

    /// <summary>
    /// Progress of an activity that awaits user action of some sort.
    /// </summary>
    internal abstract class NonAutomaticActivityProgress : ActivityProgress
    {
        /// <summary>
        /// Callback called when the activity is resumed by the user.
        /// </summary>
        internal Action<ActivityResult> ReleaseCallback { get; set; }
    }

    /// <summary>
    /// Progress of a decision activity.
    /// </summary>
    internal sealed class DecisionActivityProgress : NonAutomaticActivityProgress, IDecisionActivityProgress
    {
        internal DecisionActivityProgress(IEnumerable<ActivityResult> originalChoices,
                                          IEnumerable<ActivityResult> availableChoices, Question question)
        {
            OriginalChoices = originalChoices;
            AvailableChoices = availableChoices;
            Question = question;
        }

        /// <summary>
        /// Gets the object that contains the information that should be in the view UI.
        /// </summary>
        public Question Question { get; private set; }

        /// <summary>
        /// The original list of choices for this activity.
        /// </summary>
        public IEnumerable<ActivityResult> OriginalChoices { get; private set; }

        /// <summary>
        /// Available choices for this instance.
        /// </summary>
        public IEnumerable<ActivityResult> AvailableChoices { get; private set; }

        /// <summary>
        /// Executes this decision activity progress with the given choice.
        /// </summary>
        public void ResumeWithChoice(ActivityResult choice)
        {
            ReleaseCallback(choice);
        }
    }

    /// <summary>
    /// Progress of a process activity.
    /// </summary>
    internal sealed class ProcessActivityProgress : ActivityProgress, IProcessActivityProgress
    {
        internal ProcessActivityProgress(ProgressInformation progressInformation)
        {
            ProgressInformation = progressInformation;
        }

        public ProgressInformation ProgressInformation { get; private set; }
    }

    /// <summary>
    /// Progress of a display activity.
    /// </summary>
    internal sealed class DisplayActivityProgress : NonAutomaticActivityProgress, IDisplayActivityProgress
    {
        internal DisplayActivityProgress(DynInformation information, Action<ActivityResult> releaseCallback)
        {
            Information = information;
            ReleaseCallback = releaseCallback;
        }

        public DynInformation Information { get; private set; }

        /// <summary>
        /// Continues execution of activity.
        /// </summary>
        public void Resume()
        {
            ReleaseCallback(ActivityResult.Ok);
        }
    }
}
