/*
 * Loads WPF resource dictionaries named in the application's appSettings once, in the static
 * constructor, and serves them by name, or by name and key. Every appSettings key containing
 * ".Resources" adds one dictionary. Its name is the key with that text removed, and it is loaded
 * from the setting's value as a relative URI. Get and Resource only read from this map, which
 * nothing changes after loading.
 */
namespace Ixrano.RALSAVIA.PresentationFramework
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Windows;

    /// <summary>
    /// Strings that may be included in resource dictionary in UI resources
    /// </summary>
    public static class UIResources
    {
        /// <summary>
        /// DictionaryResources
        /// </summary>
        private static readonly Dictionary<string, ResourceDictionary> rdDict;

        /// <summary>
        /// Initializes static members of the <see cref="UIResources" /> class.
        /// </summary>
        static UIResources()
        {
            rdDict = new Dictionary<string, ResourceDictionary>();

            try
            {
                var appSettings = ConfigurationManager.AppSettings;
                foreach (string key in appSettings.AllKeys)
                {
                    // Keys without ".Resources" are ignored. For example, a key Shared.Resources
                    // registers the name Shared. Replace removes every occurrence of the text, not
                    // just a trailing one.
                    if (key.Contains(".Resources"))
                    {
                        var pathToresource = appSettings[key];
                        var bcName = key.Replace(".Resources", string.Empty);
                        // Add throws if two keys reduce to the same name; the catch below then
                        // wraps the error.
                        rdDict.Add(bcName, CreateResourceDictionary(pathToresource));
                    }
                }
            }
            catch (Exception e)
            {
                 // An exception leaving a static constructor makes every use of UIResources throw
                 // TypeInitializationException for the rest of the app domain, so one bad path
                 // disables all lookups, including the dialog's button captions.
                 throw new ApplicationException("Could not load ResourceDictionary", e);
            }
        }

        /// <summary>
        /// Gets the resource.
        /// </summary>
        /// <param name="bcName">The BC name.</param>
        /// <returns>The resource dictionary.</returns>
        /// <exception cref="System.ApplicationException">Could not find ResourceDictionary</exception>
        public static ResourceDictionary Resource(string bcName)
        {
            try
            {
                // A null or empty name returns null rather than throwing.
                if (string.IsNullOrEmpty(bcName))
                {
                    return null;
                }

                // An unknown name throws KeyNotFoundException, which is wrapped below.
                return rdDict[bcName];
            }
            catch (Exception e)
            {
                throw new ApplicationException("Could not find ResourceDictionary", e);
            }
        }

        /// <summary>
        /// Gets the specified BC name.
        /// </summary>
        /// <typeparam name="T">T</typeparam>
        /// <param name="bcName">The BC name.</param>
        /// <param name="key">The key.</param>
        /// <returns>The object.</returns>
        /// <exception cref="System.ApplicationException">Could not find bcName/key in the ResourceDictionary</exception>
        public static T Get<T>(string bcName, string key)
            where T : class
        {
            object obj = null;

            try
            {
                // A missing name or key returns null instead of throwing, and so does a value that
                // is not a T, through the as cast. A null bcName makes ContainsKey throw, which is
                // wrapped below.
                if (rdDict.ContainsKey(bcName))
                {
                    var resourceDict = rdDict[bcName];
                    if (resourceDict.Contains(key))
                    {
                        obj = resourceDict[key];
                    }
                }

                return obj as T;
            }
            catch (Exception e)
            {
                throw new ApplicationException("Could not find bcName/key in the ResourceDictionary", e);
            }
        }

        /// <summary>
        /// Create Resource Dictionary Instance.
        /// </summary>
        /// <param name="uriPath">
        /// Path to Resource.
        /// </param>
        /// <returns>
        /// The Resource
        /// </returns>
        private static ResourceDictionary CreateResourceDictionary(string uriPath)
        {
            // Setting Source loads and parses the dictionary at once, so a bad path throws here,
            // inside the static constructor.
            return new ResourceDictionary
            {
                Source = new Uri(uriPath, UriKind.Relative)
            };
        }
    }
}
