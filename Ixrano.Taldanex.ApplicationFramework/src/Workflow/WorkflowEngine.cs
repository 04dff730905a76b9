using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Ixrano.Taldanex.LogFramework;

namespace Ixrano.Taldanex.ApplicationFramework.Workflow
{
    /// <summary>
    /// Runs a workflow: parses its attributed methods into activities, then executes them from the
    /// FirstActivity on a worker task, following each activity's next reference until one returns none.
    /// </summary>
    public static class WorkflowEngine
    {
        public static Task Start(IWorkflowMethod workflow,
                                 Action<IActivityProgress, IWorkflowMethod> activityProgressCallBack,
                                 Action<Exception, IWorkflowMethod> exceptionCallBack,
                                 Action<ActivityResult, IWorkflowMethod> finishedCallBack,
                                 Action<IActivityProgress, IWorkflowMethod> postActivityProgressCallBack,
                                 TaskScheduler taskScheduler)
        {
            if (workflow == null)
                throw new ArgumentNullException("workflow");

            IWorkflowActivityDeclaration first;
            Dictionary<string, IWorkflowActivityDeclaration> activities = Parse(workflow.GetType(), out first);

            return Task.Factory.StartNew(() =>
            {
                try
                {
                    IWorkflowActivityDeclaration current = first;
                    while (current != null)
                    {
                        ActivityReference next = WorkflowActivityFactory.Create(current).Execute(activityProgressCallBack, workflow, postActivityProgressCallBack);
                        current = next == null ? null : activities[next.Id];
                    }
                }
                catch (Exception ex)
                {
                    Exception cause = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                    LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent("Workflow " + workflow.GetType().Name + " failed: " + cause.Message, typeof(WorkflowEngine).Name);
                    exceptionCallBack?.Invoke(new WorkflowExecutionException(cause), workflow);
                    return;
                }
                finishedCallBack?.Invoke(workflow.Result, workflow);
            }, System.Threading.CancellationToken.None, TaskCreationOptions.LongRunning, taskScheduler ?? TaskScheduler.Default);
        }

        internal static Dictionary<string, IWorkflowActivityDeclaration> Parse(Type workflowType, out IWorkflowActivityDeclaration first)
        {
            try
            {
                var activities = new Dictionary<string, IWorkflowActivityDeclaration>();
                first = null;
                foreach (MethodInfo method in workflowType.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    List<Attribute> attributes = method.GetCustomAttributes(true).OfType<Attribute>().ToList();
                    if (!attributes.Any(a => a.GetType().Assembly == typeof(WorkflowEngine).Assembly && a.GetType().Namespace == typeof(WorkflowEngine).Namespace))
                        continue;
                    IWorkflowActivityDeclaration declaration = WorkflowActivityFactory.Parse(method, attributes);
                    if (activities.ContainsKey(declaration.Id))
                        throw new InvalidOperationException("Activity " + declaration.Id + " is declared more than once in " + workflowType.Name);
                    activities.Add(declaration.Id, declaration);
                    if (attributes.Any(a => a is FirstActivityAttribute))
                    {
                        if (first != null)
                            throw new InvalidOperationException("Workflow " + workflowType.Name + " declares more than one FirstActivity");
                        first = declaration;
                    }
                }
                if (first == null)
                    throw new InvalidOperationException("Workflow " + workflowType.Name + " declares no FirstActivity");
                foreach (var declaration in activities.Values)
                {
                    var missing = declaration.ReferencedActivities.FirstOrDefault(r => r != null && !activities.ContainsKey(r.Id));
                    if (missing != null)
                        throw new InvalidOperationException("Activity " + declaration.Id + " refers to the undeclared activity " + missing.Id);
                }
                return activities;
            }
            catch (Exception ex)
            {
                throw new WorkflowParsingException(ex);
            }
        }
    }
}
