namespace Ixrano.RALSAVIA.Application.Skin
{
    using System;
    using System.Windows;

    /// <summary>
    /// Loads the resource dictionary of a skin, shipped as Skins/[name].xaml in this assembly.
    /// </summary>
    public static class SkinLoader
    {
        public static ResourceDictionary Load(string skinName)
        {
            return new ResourceDictionary { Source = new Uri("/RALSAVIA;component/Skins/" + skinName + ".xaml", UriKind.Relative) };
        }
    }
}
