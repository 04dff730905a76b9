/*
 * Defines the method attributes that declare a workflow's steps. Each activity-kind attribute
 * carries [ActivityType], which WorkflowActivityFactory.IsActivityTypeAttribute looks for when
 * deciding a method's kind. FirstActivityAttribute lacks that mark, so it can sit beside a kind
 * attribute without counting as a second kind. The constructors validate their arguments and run
 * when the attributes are read by reflection, so a bad declaration fails at that point.
 */
using System;

namespace Ixrano.Taldanex.ApplicationFramework.Workflow
{
    /// <summary>
    /// Not marked with ActivityType, so it does not count toward the one-kind-per-method rule in
    /// WorkflowActivityFactory.Parse.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class FirstActivityAttribute : Attribute
    {
        public FirstActivityAttribute()
        {
        }
    }

    /// <summary>
    /// Takes no arguments; WorkflowActivityFactory.Parse maps it to GenericActivityDeclaration.
    /// </summary>
    [ActivityType]
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class GenericAttribute : Attribute
    {
        public GenericAttribute()
        {
        }
    }

    [ActivityType]
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class ProcessAttribute : Attribute
    {
        /// <summary>
        /// The results the Process method may produce; never null or empty.
        /// </summary>
        public ActivityResult[] AllowedReturnValues { get; private set; }
        public Type ProgressInfoType { get; private set; }

        public ProcessAttribute(ActivityResult[] allowedReturnValues, Type progressInfoType)
        {
            // A null array and an empty array both raise ArgumentNullException.
            if (allowedReturnValues == null || allowedReturnValues.Length == 0)
            {
                throw new ArgumentNullException("allowedReturnValues");
            }
            AllowedReturnValues = allowedReturnValues;

            if (progressInfoType == null)
                throw new ArgumentNullException("progressInfoType");
            // IsAssignableFrom also accepts ProgressInformation itself, not only its subclasses.
            if (!typeof(ProgressInformation).IsAssignableFrom(progressInfoType))
                throw new InvalidCastException("Process attribute requires argument \'ProgressInfoType\' to derive from ProgressInformation. The provided type " + progressInfoType + " does not derive from ProgressInformation.");
            ProgressInfoType = progressInfoType;
        }
    }

    [ActivityType]
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class DecisionAttribute : Attribute
    {
        public ActivityResult[] Choices { get; private set; }
        public Type QuestionType { get; private set; }

        /// <summary>
        /// questionType is checked for null first, then the choices, and only then whether it
        /// derives from Question.
        /// </summary>
        public DecisionAttribute(ActivityResult[] choices, Type questionType)
        {
            if (questionType == null)
                throw new ArgumentNullException("questionType");

            if (choices == null)
                throw new ArgumentNullException("choices");
            // An empty array is reported as ArgumentNullException with an explanatory message.
            if (choices.Length == 0)
                throw new ArgumentNullException("choices", "Expected a non-empty list of choices");
            Choices = choices;

            // Question itself passes this check too, since IsAssignableFrom is true for the same
            // type.
            if (!typeof(Question).IsAssignableFrom(questionType))
                throw new InvalidCastException("Decision attribute requires argument \'questionType\' to derive from Question. The provided type " + questionType + " does not derive from Question.");
            QuestionType = questionType;
        }
    }


    [ActivityType]
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class SwitchOnEnumAttribute : Attribute
    {
        /// <summary>
        /// Every value that Enum.GetValues returns for the chosen enum type, boxed as Enum.
        /// </summary>
        public Enum[] Choices { get; private set; }

        public SwitchOnEnumAttribute(Type choiceType)
        {
            if (choiceType == null)
            {
                throw new ArgumentNullException("choiceType");
            }
            if (choiceType.IsEnum == false)
            {
                throw new ArgumentException("Expected choice type to be an enum");
            }
            // The whole enum becomes the set of valid choices, so every member has to be covered
            // by a case or an Otherwise.
            var values = Enum.GetValues(choiceType);
            if (values == null || values.Length == 0)
            {
                throw new InvalidOperationException("Expected enum to provide a non-empty list of choices");
            }

            // Copying into an Enum[] keeps each value boxed with its enum type, so Equals against
            // the method's returned value compares both type and value.
            Choices = new Enum[values.Length];
            values.CopyTo(Choices, 0);

        }
    }


    [ActivityType]
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class DisplayAttribute : Attribute
    {
        public string NextActivity { get; private set; }
        public Type DynamicInformationType { get; private set; }


        /// <summary>
        /// nextActivity is checked for null or empty before informationType is examined.
        /// </summary>
        public DisplayAttribute(Type informationType, string nextActivity)
        {
            if (string.IsNullOrEmpty(nextActivity))
                throw new ArgumentNullException("nextActivity");
            this.NextActivity = nextActivity;

            if (informationType == null)
                throw new ArgumentNullException("informationType");
            // DynInformation itself also satisfies this check.
            if (!typeof(DynInformation).IsAssignableFrom(informationType))
                throw new InvalidCastException("Display attribute requires argument \'informationType\' to derive from DynInformation. The provided type " + informationType + " does not derive from DynInformation.");
            DynamicInformationType = informationType;
        }
    }

    [ActivityType]
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class SubroutineAttribute : Attribute
    {
        public Type SubWorkflowType { get; private set; }
        public ActivityResult[] AllowedReturnValues { get; private set; }
        public SubroutineAttribute(ActivityResult[] allowedReturnValues, Type subworkFlow)
        {
            if (allowedReturnValues == null || allowedReturnValues.Length == 0)
            {
                throw new ArgumentNullException("allowedReturnValues");
            }
            AllowedReturnValues = allowedReturnValues;

            if (subworkFlow == null)
                throw new ArgumentNullException("subworkFlow");
            // Only checks that the type implements IWorkflowMethod; nothing here requires a usable
            // constructor.
            if (!typeof(IWorkflowMethod).IsAssignableFrom(subworkFlow))
                throw new InvalidCastException("Subroutine attribute requires argument \'subworkFlow\' to implement IWorkflowMethod interface. The provided type " + subworkFlow + " does not implement IWorkflow.");
            SubWorkflowType = subworkFlow;
        }
    }

    /// <summary>
    /// Has no arguments and, unlike the other kinds, is built into EndActivityDeclaration without
    /// the attribute list.
    /// </summary>
    [ActivityType]
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class EndAttribute : Attribute
    {
    }
}
