/*
 * Calls a parameterless, enum-returning workflow method and turns its value into the next activity
 * to run. The value must be non-null and among the declaration's ValidChoices. It is then matched
 * against DeclaredCases, with DefaultNextActivity as the fallback when no case matches.
 */
using System;
using System.Linq;
using Ixrano.Taldanex.LogFramework;

namespace Ixrano.Taldanex.ApplicationFramework.Workflow
{
    internal class SwitchOnEnumActivity : IWorkflowActivityInstance
    {
        private SwitchOnEnumActivityDeclaration SwitchOnEnumActivityDeclaration { get; set; }
        internal SwitchOnEnumActivity(SwitchOnEnumActivityDeclaration declaration)
        {
            this.SwitchOnEnumActivityDeclaration = declaration;
        }

        public ActivityReference Execute(Action<IActivityProgress, IWorkflowMethod> activityProgressCallBack, IWorkflowMethod workflow, Action<IActivityProgress, IWorkflowMethod> postActivityProgressCallBack)
        {

            LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent(
                "Calling activity " + SwitchOnEnumActivityDeclaration.Id, GetType().Name);

            var validResponses = SwitchOnEnumActivityDeclaration.ValidChoices;

            // The declaration has already checked for a parameterless method returning an enum, so
            // it is invoked with no arguments and its boxed result is cast to Enum.
            Enum r = (Enum)SwitchOnEnumActivityDeclaration.Method.Invoke(workflow, null);

            if (r == null)
                throw new InvalidOperationException(
                    "Expected a return value from SwitchOnEnum activity " + SwitchOnEnumActivityDeclaration.Id);

            // Contains compares with Enum.Equals, which requires the same enum type as well as the
            // same value, so a value of another enum type is rejected even when its number
            // matches.
            if (!validResponses.Contains(r))
                throw new InvalidOperationException(
                    "The method " + SwitchOnEnumActivityDeclaration.Id + " declared to be of type SwitchOnEnum did not return one of the allowed enum values");

            LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent(
                "Result from activity " + SwitchOnEnumActivityDeclaration.Id + " " + r?.ToString(), GetType().Name);

            var cases = SwitchOnEnumActivityDeclaration.DeclaredCases;
            // The cases are scanned with Equals rather than looked up by key, so a case key
            // matches only if it is a boxed value of the same enum type.
            var matchingCases = cases.Where(c => c.Key.Equals(r)).ToList();
            if (matchingCases.Count() > 1)
            {
                throw new InvalidOperationException(string.Format("Multiple matching cases in SwitchOnEnum activity {0} for value {1}", SwitchOnEnumActivityDeclaration.Id, r));
            }
            if (matchingCases.Count() == 1)
            {
                return matchingCases.ElementAt(0).Value;
            }
            // An Otherwise attribute on the method supplies this fallback when no case matched.
            if (SwitchOnEnumActivityDeclaration.DefaultNextActivity != null)
            {
                return SwitchOnEnumActivityDeclaration.DefaultNextActivity;
            }

            // Reached only when the value is valid but has neither a case nor a default.
            throw new InvalidOperationException("No matching case and no Otherwise attribute in SwitchOnEnum activity " + SwitchOnEnumActivityDeclaration.Id);
        }
    }
}
