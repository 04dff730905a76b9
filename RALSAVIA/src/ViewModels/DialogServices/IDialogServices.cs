/*
 * Contract for a directory picker that starts at a root path and returns the selection through an
 * out parameter.
 */
namespace Ixrano.RALSAVIA.Application.ViewModels.DialogServices
{
    public interface IDialogServices
    {
        bool BrowseForDirectory(string rootPath, out string selectedDirectory);
	}
}
