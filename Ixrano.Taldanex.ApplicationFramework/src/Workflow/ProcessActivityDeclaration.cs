/*
 * Validates a Process step. The method must take one ProgressInformation-derived parameter with a
 * parameterless constructor, return something assignable to ActivityResult, and carry a
 * ProcessAttribute. From the attributes it builds the result-to-target table, an optional default
 * and the allowed return values, and gathers all targets. When there is no default, every allowed
 * value must have a table entry. A stored factory builds a new progress object for each execution.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Ixrano.Taldanex.ApplicationFramework.Workflow
{
  internal class ProcessActivityDeclaration : ActivityDeclarationBase, IWorkflowActivityDeclaration
  {
    public Dictionary<ActivityResult, ActivityReference> NextActivities { get; private set; }
    public IEnumerable<ActivityReference> ReferencedActivities { get; private set; }
    public ActivityReference DefaultNextActivity { get; private set; }
    /// <summary>
    /// Drops the eleven-character suffix, giving ProcessActivity.
    /// </summary>
    public string Type { get { string name = this.GetType().Name; return name.Substring(0, name.Length - 11); } }
    /// <summary>
    /// Read by ProcessActivity at each execution to reject undeclared results.
    /// </summary>
    public ActivityResult[] AllowedReturnValues { get; set; }
    internal Func<ProgressInformation> CreateProgressInformationInstance { get; private set; }

    internal ProcessActivityDeclaration(MethodInfo method, IEnumerable<Attribute> attr)
        : base(method)
    {
      if (!CheckMethodSignature(method))
      {
        throw new InvalidOperationException("Method " + Id + " representing a Process activity has an invalid signature. Expected 'ActivityResult " +
          Id + "(ActionResult[], ProgressInformation)' where ProgressInformation has a default constructor");
      }

      var attributes = attr.ToList();
      // Only the first ProcessAttribute found is used.
      ProcessAttribute processAttr = attributes.FirstOrDefault(a => a is ProcessAttribute) as ProcessAttribute;
      if (processAttr == null)
      {
        throw new InvalidOperationException("Unexpected error occured when parsing Process activity " + this.Id);
      }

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

      AllowedReturnValues = processAttr.AllowedReturnValues;

      if (DefaultNextActivity == null)
      {
        // E.g. allowed values A, B and C with table entries for A and C and no default throws,
        // naming B; with a default, any gap is accepted.
        var noMatch = AllowedReturnValues.Except(NextActivities.Keys).ToList();
        if (noMatch.Any())
        {
          StringBuilder missingChoice = new StringBuilder();
          foreach (ActivityResult missmatch in noMatch)
          {
            missingChoice.Append(missmatch.ToString() + " ");
          }
          throw new InvalidOperationException("Process " + this.Id + " declaring cases that are not covered by NextActivities nor DefaultNextActivity: " + missingChoice.ToString());
        }
      }

      // The progress type is not checked here, so a type that cannot be built only shows up at
      // execution, as an ArgumentException naming the type.
      CreateProgressInformationInstance = () =>
      {
        try
        {
          return (ProgressInformation)Activator.CreateInstance(processAttr.ProgressInfoType);
        }
        catch (Exception)
        {
          throw new ArgumentException("Failed to create instance of Process ", processAttr.ProgressInfoType.Name);
        }
      };      
    }

    #region private methods

    static bool CheckMethodSignature(MethodInfo method)
    {
      if (method == null)
        throw new ArgumentNullException("method");
      ParameterInfo[] parameters = method.GetParameters();
      // The parameter type need not equal the attribute's progress type; only its base type and
      // its parameterless constructor are checked.
      return parameters.Length == 1 &&                  
                  typeof(ProgressInformation).IsAssignableFrom(parameters[0].ParameterType) &&
                  parameters[0].ParameterType.GetConstructor(System.Type.EmptyTypes) != null &&
                  typeof(ActivityResult).IsAssignableFrom(method.ReturnType);
    }

    #endregion
  }
}
