namespace Ixrano.RALSAVIA.Application.ViewModels.Library
{
    /// <summary>
    /// Used for the icons at the library tree view.
    /// </summary>
    public enum LibraryItemType
    {
        LogicDiagram,
        Project,
        Folder,
        SignalDefinition
    }
}
