/*
 * Validates and holds what a Decision step needs. The method must take a Question subtype with a
 * parameterless constructor plus a sequence of results, return such a sequence, and carry a
 * DecisionAttribute. From the attributes it reads the allowed choices, the result-to-target table
 * and an optional default. When there is no default, every choice must have a target. All targets
 * are gathered into ReferencedActivities, and a stored factory builds a new question for each
 * execution.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Ixrano.Taldanex.ApplicationFramework.Workflow
{
  internal class DecisionActivityDeclaration : ActivityDeclarationBase, IWorkflowActivityDeclaration
  {
    public IEnumerable<ActivityResult> Choices { get; private set; }
    public Dictionary<ActivityResult, ActivityReference> NextActivities { get; private set; }
    public ActivityReference DefaultNextActivity { get; private set; }
    public IEnumerable<ActivityReference> ReferencedActivities { get; private set; }
    /// <summary>
    /// Strips the eleven-character suffix from the runtime class name, so
    /// DecisionActivityDeclaration yields DecisionActivity; a name shorter than eleven characters
    /// would throw.
    /// </summary>
    public string Type { get { string name = this.GetType().Name; return name.Substring(0, name.Length - 11); } }
    internal Func<Question> CreateQuestionInstance { get; private set; }

    internal DecisionActivityDeclaration(MethodInfo method, IEnumerable<Attribute> attr)
        : base(method)
    {
      if (!CheckMethodSignature(method))
      {
        throw new InvalidOperationException("Method " + Id + " representing a Decision activity has an invalid signature. Expected 'ActivityResult[] " +
          Id + "(Question, ActivityResult[])' where Question has a public default constructor");
      }
      var attributes = attr.ToList();
      DecisionAttribute decisionAttr = attributes.FirstOrDefault(a => a is DecisionAttribute) as DecisionAttribute;
      if (decisionAttr == null)
      {
        throw new InvalidOperationException("Unexpected error occured when executing Decision activity " + this.Id);
      }

      Choices = decisionAttr.Choices;
      NextActivities = NextAndDefaultActivityParser.GetNextActivities(attributes);
      ActivityReference defaultNextActivity;
      if (NextAndDefaultActivityParser.TryGetDefaultnextActivity(attributes, out defaultNextActivity))
      {
        DefaultNextActivity = defaultNextActivity;
      }

      if (DefaultNextActivity == null)
      {
        
        // Every declared choice needs its own NextActivities entry here; e.g. choices A, B and C
        // with entries only for A and B fails, naming C.
        var noMatch = Choices.Except(NextActivities.Keys).ToList();
        if (noMatch.Any())
        {
          StringBuilder missingChoice = new StringBuilder();
          foreach (ActivityResult missmatch in noMatch)
          {
            missingChoice.Append(missmatch.ToString() + " ");
          }
          throw new InvalidOperationException("Decision " + this.Id + " declaring choices that are not covered by NextActivities nor DefaultNextActivity: " + missingChoice.ToString());
        }
      }

      var referencedActivities = new List<ActivityReference>();
      referencedActivities.AddRange(NextActivities.Values);
      if (DefaultNextActivity != null)
      {
        referencedActivities.Add(DefaultNextActivity);
      }
      ReferencedActivities = referencedActivities;
      // Built as a factory so each execution gets a fresh question. Any construction failure is
      // rethrown as ArgumentException, with the type name as the parameter name.
      CreateQuestionInstance = () =>
      {
        try
        {
          return (Question)Activator.CreateInstance(decisionAttr.QuestionType);
        }
        catch (Exception)
        {
          throw new ArgumentException("Failed to create instance of Question ", decisionAttr.QuestionType.Name);
        }
      };
    }

    #region private methods

    bool CheckMethodSignature(MethodInfo method)
    {
      if (method == null)
        throw new ArgumentNullException("method");

      ParameterInfo[] parameters = method.GetParameters();
      // Only the first parameter's type is checked for a parameterless constructor. The second
      // parameter and the return type only need to be assignable to IEnumerable<ActivityResult>,
      // so arrays qualify.
      return parameters.Length == 2 &&
                  typeof(Question).IsAssignableFrom(parameters[0].ParameterType) &&
                  parameters[0].ParameterType.GetConstructor(System.Type.EmptyTypes) != null &&
                  typeof(IEnumerable<ActivityResult>).IsAssignableFrom(parameters[1].ParameterType) &&
                  typeof(IEnumerable<ActivityResult>).IsAssignableFrom(method.ReturnType);
    }

    #endregion
  }
}
