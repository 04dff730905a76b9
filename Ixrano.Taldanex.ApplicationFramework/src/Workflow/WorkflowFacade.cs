/*
 * Maps workflow methods to activity declarations and declarations to runnable activity instances.
 * Parse requires exactly one attribute whose class is marked with ActivityTypeAttribute and builds
 * the matching declaration type. Create chooses the instance class from the declaration's runtime
 * type. The same namespace also holds base classes for display information and questions, a helper
 * that reads NextActivity and DefaultNextActivity attributes, the marker attribute, and two
 * exception wrappers with fixed messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixrano.Taldanex.Infrastructure;
using Ixrano.Taldanex.LogFramework;

namespace Ixrano.Taldanex.ApplicationFramework.Workflow
{
    internal class WorkflowActivityFactory
    {
        /// <summary>
        /// attr is materialised once, and that same list is passed to whichever declaration
        /// constructor is chosen.
        /// </summary>
        internal static IWorkflowActivityDeclaration Parse(MethodInfo method, IEnumerable<Attribute> attr)
        {
            var attributes = attr.ToList();
            // Example: [Process] together with [Decision] gives two and throws; a method with only
            // [FirstActivity] and [NextActivity] gives zero and also throws.
            var myType = attributes.Where(IsActivityTypeAttribute).ToList();
            if (myType.Count() > 1)
                throw new InvalidOperationException("An Activity can only be of one type (Process, Decision etc) at a time.");
            if (myType.Count() == 0)
                throw new InvalidOperationException("Unknown or invalid type of Activity.");
            var type = myType.ElementAt(0);
            // Each kind attribute maps to exactly one declaration class; End is the only one built
            // without the attribute list.
            if (type is GenericAttribute)
                return new GenericActivityDeclaration(method, attributes);
            if (type is EndAttribute)
                return new EndActivityDeclaration(method);
            if (type is ProcessAttribute)
                return new ProcessActivityDeclaration(method, attributes);
            if (type is DisplayAttribute)
                return new DisplayActivityDeclaration(method, attributes);
            if (type is DecisionAttribute)
                return new DecisionActivityDeclaration(method, attributes);
            if (type is SubroutineAttribute)
                return new SubroutineActivityDeclaration(method, attributes);
            if (type is SwitchOnEnumAttribute)
                return new SwitchOnEnumActivityDeclaration(method, attributes);

            throw new NotSupportedException("Activity type unknown or not supported : " + myType.GetType()?.ToString());
        }

        /// <summary>
        /// Mirrors Parse: the declaration's runtime type decides which activity class wraps it.
        /// </summary>
        internal static IWorkflowActivityInstance Create(IWorkflowActivityDeclaration declaration)
        {
            if (declaration is GenericActivityDeclaration)
                return new GenericActivity(declaration as GenericActivityDeclaration);
            if (declaration is EndActivityDeclaration)
                return new EndActivity(declaration as EndActivityDeclaration);
            if (declaration is ProcessActivityDeclaration)
                return new ProcessActivity(declaration as ProcessActivityDeclaration);
            if (declaration is DisplayActivityDeclaration)
                return new DisplayActivity(declaration as DisplayActivityDeclaration);
            if (declaration is DecisionActivityDeclaration)
                return new DecisionActivity(declaration as DecisionActivityDeclaration);
            if (declaration is SubroutineActivityDeclaration)
                return new SubroutineActivity(declaration as SubroutineActivityDeclaration);
            if (declaration is SwitchOnEnumActivityDeclaration)
                return new SwitchOnEnumActivity(declaration as SwitchOnEnumActivityDeclaration);

            throw new NotSupportedException("Activity implementation not found for activity + " + declaration.Id + " as declared by type : " + declaration.GetType().Name);
        }

        /// <summary>
        /// GetCustomAttributes is called with inherit false, so only ActivityTypeAttribute declared
        /// directly on the attribute's own class counts; a subclass of a kind attribute is not
        /// recognised unless it is marked itself.
        /// </summary>
        private static bool IsActivityTypeAttribute(object a)
        {
            if (!(a is Attribute))
                return false;

            Type t = a.GetType();
            return Attribute.GetCustomAttributes(t, false).Any(attr => attr is ActivityTypeAttribute);
        }
    }

    /// <summary>
    /// DisplayAttribute requires its information type to derive from this class; the setters are
    /// protected, so only subclasses fill the values.
    /// </summary>
    public abstract class DynInformation
    {
        public string LogMessage { get; protected set; }
        public Importance Severity { get; protected set; }
        public DynType Type { get; protected set; }
    }


    /// <summary>
    /// DecisionAttribute requires its question type to derive from this class.
    /// </summary>
    public abstract class Question
    {
        public string LogMessage { get; protected set; }
    }

    internal abstract class NextAndDefaultActivityParser
    {
        /// <summary>
        /// Example: [NextActivity(X, "A")] and [NextActivity(X, "B")] on one method make
        /// ToDictionary throw ArgumentException, which is turned into InvalidOperationException
        /// with the original as inner exception.
        /// </summary>
        internal static Dictionary<ActivityResult, ActivityReference> GetNextActivities(IEnumerable<Attribute> attributes)
        {
            try
            {
                var nextActivities = attributes.Where(a =>
                            a is NextActivity).ToDictionary(kvp => ((NextActivity)kvp).Condition,
                            kvp => new ActivityReference(((NextActivity)kvp).ActivityName, ((NextActivity)kvp).Condition.ToString(), false));

                return nextActivities;
            }
            catch (ArgumentException aex)
            {
                throw (new InvalidOperationException("Ambiguous next activity due to duplicate NextActivity declarations.", aex));
            }
        }

        /// <summary>
        /// Only the first DefaultNextActivity is used, even though several are allowed; returns
        /// false and leaves the out value null when there is none.
        /// </summary>
        internal static bool TryGetDefaultnextActivity(IEnumerable<Attribute> attributes, out ActivityReference nextActivityReference)
        {
            nextActivityReference = null;
            DefaultNextActivity defaultAttribute = attributes.FirstOrDefault(a => a is DefaultNextActivity) as DefaultNextActivity;
            if (defaultAttribute == null)
                return false;
            nextActivityReference = new ActivityReference(defaultAttribute.ActivityName, true);
            return true;
        }
    }


    /// <summary>
    /// Placed on attribute classes to mark them as activity kinds; IsActivityTypeAttribute looks
    /// for it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    internal class ActivityTypeAttribute : Attribute
    {
    }


    /// <summary>
    /// The constructor is internal, so only this assembly can raise it; the actual cause is carried
    /// in InnerException.
    /// </summary>
    public class WorkflowExecutionException : ApplicationException
    {
        internal WorkflowExecutionException(Exception innerException)
            : base("Workflow execution failed. See inner exception for cause.", innerException)
        { }
    }
    /// <summary>
    /// Like WorkflowExecutionException, it wraps the cause in InnerException under a fixed message.
    /// </summary>
    public class WorkflowParsingException : ApplicationException
    {
        internal WorkflowParsingException(Exception innerException)
            : base("Workflow parsing failed. See inner exception for cause.", innerException)
        { }
    }
}
