/*
 * Validates a Subroutine step. The method must take one IWorkflowMethod implementation with a
 * parameterless constructor, return void, and carry a SubroutineAttribute. It reads the allowed
 * return values, the result-to-target table, an optional default and the sub-workflow type, and
 * gathers all targets into ReferencedActivities. When there is no default, every allowed value
 * must have an entry. The sub-workflow type is kept in a factory that creates a new instance on
 * each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Ixrano.Taldanex.ApplicationFramework.Workflow
{
  internal class SubroutineActivityDeclaration : ActivityDeclarationBase, IWorkflowActivityDeclaration
  {
    public IEnumerable<ActivityResult> AllowedReturnValues { get; set; }
    public IEnumerable<ActivityReference> ReferencedActivities { get; private set; }
    public ActivityReference DefaultNextActivity { get; private set; }
    public Dictionary<ActivityResult, ActivityReference> NextActivities { get; set; }
    /// <summary>
    /// Drops the eleven-character suffix, giving SubroutineActivity.
    /// </summary>
    public string Type { get { string name = this.GetType().Name; return name.Substring(0, name.Length - 11); } }
    /// <summary>
    /// Each call returns a new sub-workflow object, so separate runs of the step share no
    /// sub-workflow state.
    /// </summary>
    internal Func<IWorkflowMethod> CreateSubworkflowInstance { get; private set; }


    internal SubroutineActivityDeclaration(MethodInfo method, IEnumerable<Attribute> attr) :
      base(method)
    {
      if (!CheckMethodSignature(method))
      {
        throw new InvalidOperationException("Method " + Id + " representing a Subroutine activity has an invalid signature. Expected 'void " +
          Id + "(ActivityResult[], IWorkflowMethod)' and where provided IWorkflowMethod implementation has a default constructor");
      }

      var attributes = attr.ToList();
      SubroutineAttribute subroutineAttr = attributes.FirstOrDefault(a => a is SubroutineAttribute) as SubroutineAttribute;
      if (subroutineAttr == null)
      {
        throw new InvalidOperationException("Unexpected error occured when executing Subroutine activity " + this.Id);
      }

      AllowedReturnValues = subroutineAttr.AllowedReturnValues;
      NextActivities = NextAndDefaultActivityParser.GetNextActivities(attributes);
      ActivityReference defaultNextActivity;
      if (NextAndDefaultActivityParser.TryGetDefaultnextActivity(attributes, out defaultNextActivity))
      {
        DefaultNextActivity = defaultNextActivity;
      }

        var referencedActivities = new List<ActivityReference>();
        referencedActivities.AddRange(NextActivities.Values);
        if (DefaultNextActivity != null)
        {
            referencedActivities.Add(DefaultNextActivity);
        }
        ReferencedActivities = referencedActivities;

        Type subWorkflowType = subroutineAttr.SubWorkflowType;
        // Checked when the declaration is built, so the factory below never holds a null type.
        if (subWorkflowType == null)
      {
        throw new InvalidOperationException("Failed to retrieve sub workflow type referred to by Subroutine " + this.Id);
      }

      if (DefaultNextActivity == null)
      {
        // E.g. allowed values A and B with only an A entry and no default fails, naming B.
        var noMatch = AllowedReturnValues.Except(NextActivities.Keys).ToList();
        if (noMatch.Any())
        {
          StringBuilder missingChoice = new StringBuilder();
          foreach (ActivityResult missmatch in noMatch)
          {
            missingChoice.Append(missmatch.ToString() + " ");
          }
          throw new InvalidOperationException("Subroutine " + this.Id + " declaring cases that are not covered by NextActivities nor DefaultNextActivity: " + missingChoice.ToString());
        }
      }

      CreateSubworkflowInstance = () =>
      {
        try
        {
          // Any failure, including a type that does not implement IWorkflowMethod and so fails the
          // cast, becomes an ArgumentException with the step id as the parameter name.
          return (IWorkflowMethod)Activator.CreateInstance(subWorkflowType);
        }
        catch (Exception)
        {
          throw new ArgumentException("Failed to create instance of IWorkflowMethod ", this.Id);
        }
      };
    }

    #region private methods

    static bool CheckMethodSignature(MethodInfo method)
    {
      if (method == null)
        throw new ArgumentNullException("method");

      ParameterInfo[] parameters = method.GetParameters();
      // The parameter is checked for IWorkflowMethod and a parameterless constructor; the
      // sub-workflow type from the attribute is checked separately, and only for null.
      return parameters.Length == 1 &&
                  typeof(IWorkflowMethod).IsAssignableFrom(parameters[0].ParameterType) &&
                  parameters[0].ParameterType.GetConstructor(System.Type.EmptyTypes) != null &&
                  method.ReturnType == typeof(void);
    }

    #endregion
  }
}
