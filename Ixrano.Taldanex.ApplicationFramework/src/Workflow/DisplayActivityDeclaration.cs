/*
 * Validates a Display step's method, which must take one DynInformation-derived parameter with a
 * parameterless constructor and return void, and reads its DisplayAttribute. The attribute's
 * single NextActivity id becomes both the default target and the only referenced activity. The
 * information type is kept in a factory that builds a new instance for each execution.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ixrano.Taldanex.ApplicationFramework.Workflow
{
  internal class DisplayActivityDeclaration : ActivityDeclarationBase, IWorkflowActivityDeclaration
  {
    public IEnumerable<ActivityReference> ReferencedActivities { get; private set; }
    public ActivityReference DefaultNextActivity { get; private set; }
    /// <summary>
    /// Drops the eleven-character suffix, giving DisplayActivity for this class.
    /// </summary>
    public string Type { get { string name = this.GetType().Name; return name.Substring(0, name.Length - 11); } }
    internal Func<DynInformation> CreateDynamicInformationInstance { get; private set; }


    internal DisplayActivityDeclaration(MethodInfo method, IEnumerable<Attribute> attr) :
      base(method)
    {
      if (!CheckMethodSignature(method))
      {
        throw new InvalidOperationException("Method " + Id + " representing a Display activity has an invalid signature. Expected 'void " +
          Id + "(DynamicInformation)' and where DynamicInformation has a default constructor");
      }

      var attributes = attr.ToList();
      DisplayAttribute displayAttr = attributes.FirstOrDefault(a => a is DisplayAttribute) as DisplayAttribute;
      if (displayAttr == null)
      {
        throw new InvalidOperationException("Unexpected error occured when parsing Display activity " + this.Id);
      }
      // Checked here so that a missing information type fails when the declaration is built, not
      // when the factory is later called.
      if (displayAttr.DynamicInformationType == null)
      {
        throw new InvalidOperationException("Failed to retrieve information object in Display activity " + this.Id);
      }

      // Marked as default; a null or empty NextActivity makes the ActivityReference constructor
      // throw here.
      DefaultNextActivity = new ActivityReference(displayAttr.NextActivity, true);

      ReferencedActivities = new List<ActivityReference>() { this.DefaultNextActivity };

      CreateDynamicInformationInstance = () =>
      {
        try
        {
          return (DynInformation)Activator.CreateInstance(displayAttr.DynamicInformationType);
        }
        catch (Exception)
        {
          // Any construction error, including one thrown by the type's own constructor, becomes an
          // ArgumentException whose parameter name is the type name.
          throw new ArgumentException("Failed to create instance of DynamicInformation ", displayAttr.DynamicInformationType.Name);
        }
      };
    }

    #region private methods

    bool CheckMethodSignature(MethodInfo method)
    {
      if (method == null)
        throw new ArgumentNullException("method");

      ParameterInfo[] parameters = method.GetParameters();
      return parameters.Length == 1 &&
                  typeof(DynInformation).IsAssignableFrom(parameters[0].ParameterType) &&
                  parameters[0].ParameterType.GetConstructor(System.Type.EmptyTypes) != null &&
                  method.ReturnType == typeof(void);
    }

    #endregion
  }
}
