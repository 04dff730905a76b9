/*
 * Maps relative references met while loading XML, such as XSLT includes and imports, to pack URIs
 * under a fixed root, then serves those URIs from the application's resource streams. Absolute
 * references and non-pack schemes go to the standard XmlUrlResolver. The XML reader calls
 * ResolveUri first and then passes the resulting URI to GetEntity.
 */
namespace Ixrano.Taldanex.MVVMFramework.Converters
{
    using global::System;
    using global::System.IO;
    using global::System.Windows;
    using global::System.Xml;

    /// <summary>
    /// Resolves relative references in the conversion's XSLT and schemas (includes, imports, DTDs) to the
    /// WPF resources under a root path such as "/MVVMFramework;component/Converters/FormattedDocument/".
    /// </summary>
    public class CustomXmlResolver : XmlUrlResolver
    {
        private readonly string _rootPath;

        public CustomXmlResolver(string rootPath)
        {
            _rootPath = rootPath;
        }

        public override Uri ResolveUri(Uri baseUri, string relativeUri)
        {
            if (relativeUri == null || Uri.IsWellFormedUriString(relativeUri, UriKind.Absolute))
            {
                return base.ResolveUri(baseUri, relativeUri);
            }

            return new Uri("pack://application:,,," + _rootPath + relativeUri.TrimStart('/'), UriKind.Absolute);
        }

        public override object GetEntity(Uri absoluteUri, string role, Type ofObjectToReturn)
        {
            // Only pack URIs, which ResolveUri builds for relative references, are read as WPF
            // resources.
            if (absoluteUri.Scheme != "pack")
            {
                return base.GetEntity(absoluteUri, role, ofObjectToReturn);
            }

            var resource = Application.GetResourceStream(absoluteUri);
            if (resource == null)
            {
                throw new FileNotFoundException("Resource not found: " + absoluteUri);
            }

            return resource.Stream;
        }
    }
}
