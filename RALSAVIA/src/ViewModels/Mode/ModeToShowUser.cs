/*
 * Two-value enum choosing between the new-project mode and the open-project mode.
 */
namespace Ixrano.RALSAVIA.Application.ViewModels.Mode
{
    public enum ModeToShowUser
    {
        NewBicProjectMode,
        OpenBicProjectMode
    }
}
