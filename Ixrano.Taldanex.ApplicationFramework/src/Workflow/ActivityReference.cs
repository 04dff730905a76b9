/*
 * Names a target activity by its id, with a flag marking it as a default target and an optional
 * free-text annotation. Both internal constructors reject a null or empty id.
 */
using System;

namespace Ixrano.Taldanex.ApplicationFramework.Workflow
{
  public class ActivityReference
  {
    public string Id { get; private set; }
    public bool IsDefault { get; private set; }
    public string Annotation { get; set; } 

    internal ActivityReference(string id, bool isDefault = false)
    {
      if (string.IsNullOrEmpty(id))
      {
        throw new ArgumentNullException("id");
      }
      this.Id = id;
      this.IsDefault = isDefault;
    }

    internal ActivityReference(string id, string annotation, bool isDefault = false)
    {
      if (string.IsNullOrEmpty(id))
      {
        throw new ArgumentNullException("id");
      }
      this.Id = id;
      this.Annotation = annotation;
      this.IsDefault = isDefault;
    }
  }
}
