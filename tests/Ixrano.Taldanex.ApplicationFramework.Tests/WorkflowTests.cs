/*
 * Tests for the attribute-driven workflow engine. A workflow is a class implementing
 * IWorkflowMethod whose methods carry attributes that mark the first activity, the kind of each
 * activity, the results it may return and the next activity for each result. OrderFlow adds the
 * name of each activity it runs to Trace, so a test can compare the path taken. Run starts the
 * engine, answers each decision with a fixed choice, resumes each display and waits for the finish
 * or error callback. Three small classes are rejected when the engine parses them, and BadProcess
 * returns a result its declaration does not allow.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Ixrano.Taldanex.ApplicationFramework.Workflow;
using Xunit;

namespace Ixrano.Taldanex.ApplicationFramework.Tests
{
    public enum Route { Show, Skip }
    public class Ask : Question { }
    public class Info : DynInformation { }
    /// <summary>
    /// Information objects that the engine passes to activities: Ask to the decision, Info to the
    /// display and Steps to the process. Prepare sets Steps.Done.
    /// </summary>
    public class Steps : ProgressInformation { public int Done; }

    /// <summary>
    /// Subroutine for Sub. Its only activity returns Ok, the result that Sub's attribute allows.
    /// </summary>
    public class SubFlow : IWorkflowMethod
    {
        public ActivityResult Result { get; set; }
        [FirstActivity, Generic]
        public ActivityResult Work() => ActivityResult.Ok;
    }

    public class OrderFlow : IWorkflowMethod
    {
        public ActivityResult Result { get; set; }
        public readonly List<string> Trace = new List<string>();
        public Route Route;
        public bool Prepared;

        /// <summary>
        /// Process activity: Ok leads to Choose and Failed to Fail. The Steps passed in is reported
        /// in the first progress.
        /// </summary>
        [FirstActivity, Process(new[] { ActivityResult.Ok, ActivityResult.Failed }, typeof(Steps))]
        [NextActivity(ActivityResult.Ok, "Choose"), NextActivity(ActivityResult.Failed, "Fail")]
        public ActivityResult Prepare(Steps steps) { Trace.Add("Prepare"); steps.Done = 1; return Prepared ? ActivityResult.Ok : ActivityResult.Failed; }

        /// <summary>
        /// Decision activity: the choice is made in the progress callback. Yes leads to Pick, and
        /// any other choice, such as No, falls to Fail.
        /// </summary>
        [Decision(new[] { ActivityResult.Yes, ActivityResult.No }, typeof(Ask))]
        [NextActivity(ActivityResult.Yes, "Pick"), DefaultNextActivity("Fail")]
        public IEnumerable<ActivityResult> Choose(Ask question, IEnumerable<ActivityResult> choices) { Trace.Add("Choose"); return choices; }

        /// <summary>
        /// Switches on the returned Route: Show goes to Show, and any other value, here Skip, goes
        /// to Sub.
        /// </summary>
        [SwitchOnEnum(typeof(Route)), CaseEnum(Route.Show, "Show"), Otherwise("Sub")]
        public Route Pick() { Trace.Add("Pick"); return Route; }

        /// <summary>
        /// Display activity that continues with Sub once the progress handler resumes it.
        /// </summary>
        [Display(typeof(Info), "Sub")]
        public void Show(Info info) { Trace.Add("Show"); }

        /// <summary>
        /// Runs SubFlow as a subroutine, then continues with Done.
        /// </summary>
        [Subroutine(new[] { ActivityResult.Ok }, typeof(SubFlow)), DefaultNextActivity("Done")]
        public void Sub(SubFlow flow) { Trace.Add("Sub"); }

        /// <summary>
        /// End activities: the result of the one that runs becomes the workflow result and is also
        /// stored in Result.
        /// </summary>
        [End]
        public ActivityResult Done() { Trace.Add("Done"); return ActivityResult.Ok; }

        [End]
        public ActivityResult Fail() { Trace.Add("Fail"); return ActivityResult.Failed; }
    }

    /// <summary>
    /// One method is marked with two activity kinds, Generic and End, and the engine refuses to
    /// parse it.
    /// </summary>
    public class TwoTypes : IWorkflowMethod
    {
        public ActivityResult Result { get; set; }
        [FirstActivity, Generic, End]
        public ActivityResult Start() => ActivityResult.Ok;
    }

    /// <summary>
    /// The activity has no kind attribute.
    /// </summary>
    public class NoType : IWorkflowMethod
    {
        public ActivityResult Result { get; set; }
        [FirstActivity, DefaultNextActivity("Start")]
        public ActivityResult Start() => ActivityResult.Ok;
    }

    /// <summary>
    /// The next activity names a method that does not exist.
    /// </summary>
    public class MissingTarget : IWorkflowMethod
    {
        public ActivityResult Result { get; set; }
        [FirstActivity, Generic, DefaultNextActivity("Nowhere")]
        public ActivityResult Start() => ActivityResult.Ok;
    }

    /// <summary>
    /// Allows only Ok but returns Cancel. Parsing accepts the class, and the mismatch is reported
    /// only when the activity runs.
    /// </summary>
    public class BadProcess : IWorkflowMethod
    {
        public ActivityResult Result { get; set; }
        [FirstActivity, Process(new[] { ActivityResult.Ok }, typeof(Steps)), DefaultNextActivity("End")]
        public ActivityResult Start(Steps steps) => ActivityResult.Cancel;
        [End]
        public ActivityResult End() => ActivityResult.Ok;
    }

    public class WorkflowTests
    {
        /// <summary>
        /// Starts the workflow and collects every progress. Decisions are resumed with the given
        /// choice, and displays are resumed. Both the error and the finish callback set the event,
        /// and the 10 second limit turns a hung workflow into a test failure.
        /// </summary>
        private static (ActivityResult result, Exception error, List<IActivityProgress> progress) Run(IWorkflowMethod flow, ActivityResult choice)
        {
            var done = new ManualResetEventSlim();
            var progress = new List<IActivityProgress>();
            ActivityResult result = ActivityResult.Unknown;
            Exception error = null;
            WorkflowEngine.Start(flow, (p, wf) =>
            {
                // The engine finishes on another thread while this method waits, so the list is
                // locked when it is changed.
                lock (progress) progress.Add(p);
                (p as IDecisionActivityProgress)?.ResumeWithChoice(choice);
                (p as IDisplayActivityProgress)?.Resume();
            }, (ex, wf) => { error = ex; done.Set(); }, (r, wf) => { result = r; done.Set(); }, null, null);
            Assert.True(done.Wait(TimeSpan.FromSeconds(10)), "workflow did not finish");
            return (result, error, progress);
        }

        [Theory]
        [InlineData(true, ActivityResult.Yes, Route.Show, "Prepare Choose Pick Show Sub Done", ActivityResult.Ok)]
        [InlineData(true, ActivityResult.Yes, Route.Skip, "Prepare Choose Pick Sub Done", ActivityResult.Ok)]
        [InlineData(true, ActivityResult.No, Route.Show, "Prepare Choose Fail", ActivityResult.Failed)]
        [InlineData(false, ActivityResult.Yes, Route.Show, "Prepare Fail", ActivityResult.Failed)]
        public void RunsActivitiesInOrderAlongTheChosenBranches(bool prepared, ActivityResult choice, Route route, string trace, ActivityResult expected)
        {
            var flow = new OrderFlow { Prepared = prepared, Route = route };
            var (result, error, progress) = Run(flow, choice);

            Assert.Null(error);
            Assert.Equal(trace, string.Join(" ", flow.Trace));
            Assert.Equal(expected, result);
            Assert.Equal(expected, flow.Result);
            // The first progress always comes from Prepare. The choices offered by Choose are
            // checked only when Prepare succeeds.
            var process = Assert.IsAssignableFrom<IProcessActivityProgress>(progress[0]);
            Assert.IsType<Steps>(process.ProgressInformation);
            if (prepared)
                Assert.Equal(new[] { ActivityResult.Yes, ActivityResult.No }, Assert.IsAssignableFrom<IDecisionActivityProgress>(progress[1]).AvailableChoices);
        }

        [Theory]
        [InlineData(typeof(TwoTypes))]
        [InlineData(typeof(NoType))]
        [InlineData(typeof(MissingTarget))]
        public void RefusesAnInvalidWorkflow(Type flowType)
        {
            var flow = (IWorkflowMethod)Activator.CreateInstance(flowType);
            // A parsing error is thrown from Start itself as a WorkflowParsingException that wraps
            // an InvalidOperationException.
            var ex = Assert.IsType<WorkflowParsingException>(Record.Exception(() => { WorkflowEngine.Start(flow, (p, wf) => { }, null, null, null, null); }));
            Assert.IsType<InvalidOperationException>(ex.InnerException);
        }

        [Fact]
        public void ReportsAnActivityThatBreaksItsDeclaration()
        {
            // Execution errors arrive through the error callback, not as an exception thrown from
            // Start.
            var (_, error, _) = Run(new BadProcess(), ActivityResult.Ok);

            Assert.IsType<WorkflowExecutionException>(error);
            Assert.Contains("did not match allowed return values", error.InnerException.Message);
        }
    }
}
