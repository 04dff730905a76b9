/*
 * Validates an End step, whose method must take no parameters and return something assignable to
 * ActivityResult. The step references no other activities and has no default next activity.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Ixrano.Taldanex.ApplicationFramework.Workflow
{
  internal class EndActivityDeclaration : ActivityDeclarationBase, IWorkflowActivityDeclaration
  {
    public IEnumerable<ActivityReference> ReferencedActivities { get; private set; }
    public ActivityReference DefaultNextActivity { get; private set; }
    /// <summary>
    /// Removes the eleven-character suffix, so this class reports EndActivity.
    /// </summary>
    public string Type { get { string name = this.GetType().Name; return name.Substring(0, name.Length - 11); } }


    internal EndActivityDeclaration(MethodInfo method) : base(method)
    {
      if (!CheckMethodSignature(method))
      {
        throw new InvalidOperationException("Method " + Id + " representing a End activity has an invalid signature. Expected 'ActivityResult " +
          Id + "()'");
      }

      // An empty list rather than null, so callers can enumerate targets without a null check.
      ReferencedActivities = new List<ActivityReference>();
      DefaultNextActivity = null;
    }

    #region private methods

    bool CheckMethodSignature(MethodInfo method)
    {
      ParameterInfo[] parameters = method.GetParameters();
      return parameters.Length == 0  && 
                  typeof(ActivityResult).IsAssignableFrom(method.ReturnType);
    }

    #endregion
  }
}
