/*
 * Validates a Generic step's method, which must take no parameters and return something assignable
 * to ActivityResult. From the attributes it reads an optional result-to-target table and an
 * optional default target, and gathers both into ReferencedActivities. No coverage check is made,
 * so a result without a table entry is only caught at execution, and only when no default exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;


namespace Ixrano.Taldanex.ApplicationFramework.Workflow
{
  internal class GenericActivityDeclaration : ActivityDeclarationBase, IWorkflowActivityDeclaration
  {
    public Dictionary<ActivityResult, ActivityReference> NextActivities { get; private set; }
    public IEnumerable<ActivityReference> ReferencedActivities { get; private set; }
    public ActivityReference DefaultNextActivity { get; private set; }
    /// <summary>
    /// Strips the eleven-character suffix, yielding GenericActivity.
    /// </summary>
    public string Type { get { string name = this.GetType().Name; return name.Substring(0, name.Length - 11); } }

    internal GenericActivityDeclaration(MethodInfo method, IEnumerable<Attribute> attr)
        : base(method)
    {
      if (!CheckMethodSignature(method))
      {
        throw new InvalidOperationException("Method " + Id + " representing a Generic activity has an invalid signature. Expected 'ActivityResult " +
          Id + "()'");
      }

      var attributes = attr.ToList();
      NextActivities = NextAndDefaultActivityParser.GetNextActivities(attributes);
      ActivityReference defaultNextActivity;
      if (NextAndDefaultActivityParser.TryGetDefaultnextActivity(attributes, out defaultNextActivity))
      {
        DefaultNextActivity = defaultNextActivity;
      }

      // Table targets come first and the default, if any, comes last; the same target id may
      // appear more than once.
      var referencedActivities = new List<ActivityReference>();
      referencedActivities.AddRange(NextActivities.Values);
      if (DefaultNextActivity != null)
      {
        referencedActivities.Add(DefaultNextActivity);
      }
      ReferencedActivities = referencedActivities;
    }

    #region private methods

    bool CheckMethodSignature(MethodInfo method)
    {
      if (method == null)
        throw new ArgumentNullException("method");

      ParameterInfo[] parameters = method.GetParameters();
      return parameters.Length == 0 && 
                  typeof(ActivityResult).IsAssignableFrom(method.ReturnType);
    }

    #endregion
  }
}
