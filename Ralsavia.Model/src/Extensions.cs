/*
 * Extension helpers for casting, for mapping an enum value onto the same-named member of another
 * enum, and for building version info from a language manager.
 */
using Obvavia;
using Ralsavia.Model.Design;
using Ralsavia.Model.Schematics;
using Ralsavia.Model.Schematics.BIC;
using Ralsavia.Model.Schematics.Simulation;
using Ixrano.Units;
using Ixrano.Units.Interface;
using System;

namespace Ralsavia.Model
{
    public static class Extensions
    {
        public static T Convert<T>(this object obj) where T : class => obj as T;

        /// <summary>
        /// Matching is by member name, so T must declare a member with e's name; otherwise
        /// Enum.Parse throws ArgumentException.
        /// </summary>
        public static T ConvertTo<T>(this Enum e) => (T)Enum.Parse(typeof(T), e.ToString());

        public static IVersionInfo GetEcuVersionInfo(this Obvavia.ILanguageManager manager) => new Implementation.VersionInfo(manager.Database.EcuName, new Version(manager.Database.EcuLanguageVersion), manager.Database.EcuLanguageVersionStatus.ConvertTo<VersionStatus>());
    }
}
