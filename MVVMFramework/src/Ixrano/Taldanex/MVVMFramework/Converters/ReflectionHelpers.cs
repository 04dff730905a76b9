/*
 * Reads and writes a control's public Document property, looked up by name on the runtime type, so
 * different document controls share one code path.
 */
namespace Ixrano.Taldanex.MVVMFramework.Converters
{
    using global::System;
    using global::System.Reflection;
    using global::System.Windows.Controls;

    /// <summary>
    /// Gets and sets the document of a document-showing control (FlowDocumentScrollViewer,
    /// FlowDocumentReader, RichTextBox ...) through its Document property, whatever its type.
    /// </summary>
    internal static class ReflectionHelpers
    {
        public static object GetContent(Control control)
        {
            return GetDocumentProperty(control).GetValue(control);
        }

        public static void SetContent(Control control, object content)
        {
            GetDocumentProperty(control).SetValue(control, content);
        }

        private static PropertyInfo GetDocumentProperty(Control control)
        {
            var property = control.GetType().GetProperty("Document", BindingFlags.Instance | BindingFlags.Public);
            // Reads also need the property to be writable, so GetContent throws the same
            // NotSupportedException as SetContent on a control whose Document property is
            // read-only.
            if (property == null || !property.CanWrite)
            {
                throw new NotSupportedException(control.GetType().Name + " has no settable Document property to show HTML in");
            }

            return property;
        }
    }
}
