/*
 * Builds and checks the description of a SwitchOnEnum step from its method and the method's
 * attributes. The allowed values come from SwitchOnEnumAttribute, the case map from
 * CaseEnumAttribute and an optional default from OtherwiseAttribute. The constructor throws
 * InvalidOperationException in three cases: the method is not a parameterless method returning an
 * enum, the SwitchOnEnumAttribute is missing, or, with no Otherwise, some allowed value has no
 * case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Ixrano.Taldanex.ApplicationFramework.Workflow
{
    internal class SwitchOnEnumActivityDeclaration : ActivityDeclarationBase, IWorkflowActivityDeclaration
    {
        /// <summary>
        /// All values of the enum type named in SwitchOnEnumAttribute, never empty once
        /// construction succeeds.
        /// </summary>
        public IEnumerable<Enum> ValidChoices { get; private set; }
        /// <summary>
        /// Keyed by each CaseEnumAttribute's Value as given; the runtime activity matches these
        /// keys with Equals.
        /// </summary>
        public Dictionary<object, ActivityReference> DeclaredCases { get; private set; }
        public IEnumerable<ActivityReference> ReferencedActivities { get; private set; }
        /// <summary>
        /// Null when the method has no OtherwiseAttribute.
        /// </summary>
        public ActivityReference DefaultNextActivity { get; private set; }
        internal SwitchOnEnumActivityDeclaration(MethodInfo method, IEnumerable<Attribute> attr)
            : base(method)
        {
            // Id comes from the base class and is used in every error message.
            if (!CheckMethodSignature(method))
                throw new InvalidOperationException("Method " + Id + " representing a SwitchOnEnum activity has an invalid signature. Expected 'Enum " + Id + "()'");
            List<Attribute> attributes = attr.ToList();
            SwitchOnEnumAttribute myType = attributes.FirstOrDefault(a => a is SwitchOnEnumAttribute) as SwitchOnEnumAttribute;
            if (myType == null)
                throw new InvalidOperationException("Unexpected error occured when parsing SwitchOnEnum activity " + Id);
            var choices = myType.Choices.ToList();
            if (choices == null || choices.Count() == 0)
                throw new InvalidOperationException("List of allowed SwitchOnEnum choices missing in " + Id);
            ValidChoices = choices;

            // ToDictionary throws ArgumentException if two CaseEnum attributes carry equal values;
            // each case reference is labelled with its value's ToString, while the Otherwise
            // reference below is built with true instead of false.
            var cases = attributes.Where(a => a is CaseEnumAttribute).ToDictionary(kvp => ((CaseEnumAttribute)kvp).Value, kvp => new ActivityReference(((CaseEnumAttribute)kvp).NextActivityName, ((CaseEnumAttribute)kvp).Value.ToString(), false));
            DeclaredCases = cases;
            OtherwiseAttribute otherwiseAttribute = attributes.FirstOrDefault(a => a is OtherwiseAttribute) as OtherwiseAttribute;
            if (otherwiseAttribute != null)
            {
                DefaultNextActivity = new ActivityReference(otherwiseAttribute.ActivityName, true);
            }
            List<ActivityReference> allReferences = new List<ActivityReference>();
            allReferences.AddRange(DeclaredCases.Values);
            allReferences.Add(DefaultNextActivity);
            //Enforce that we have a Default and/or that we cover all possible cases.
            if (DefaultNextActivity == null)
            {
                // Example: for an enum with Red, Green and Blue, cases Red and Green and no
                // Otherwise, Except leaves Blue and the message ends with "Blue ". A case value
                // given as a plain int is not equal to the boxed enum, so it does not cover it.
                var uncoveredCases = ValidChoices.Except(DeclaredCases.Keys).ToList();
                if (uncoveredCases.Any())
                {
                    StringBuilder missing = new StringBuilder();
                    foreach (var e in uncoveredCases)
                    {
                        missing.Append(e?.ToString() + " ");
                    }
                    throw new InvalidOperationException("SwitchOnEnum " + Id + " declaring cases that are not covered by Case or Otherwise attributes: " + missing.ToString());
                }
            }

            // Holds every case reference followed by DefaultNextActivity.
            ReferencedActivities = allReferences;
        }

        private bool CheckMethodSignature(MethodInfo method)
        {
            if (method == null)
                throw new ArgumentNullException("method");
            var parameters = method.GetParameters();
            // True only for zero parameters and an enum return type; a null method throws instead
            // of returning false.
            return parameters.Length == 0 && method.ReturnType.IsEnum;
        }

        public string Type
        {
            get
            {
                string name = GetType().Name;
                // Strips the "Declaration" suffix from the class name, giving
                // "SwitchOnEnumActivity".
                return name.Substring(0, name.Length - "Declaration".Length);
            }
        }
    }
}
