/*
 * The custom controls of this assembly (pins, blocks, group frames) take their default templates
 * from Themes/Generic.xaml in this assembly.
 */
using System.Windows;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
