/*
 * Parameterless, void-returning delegate type for search-focus event handlers.
 */
namespace Ixrano.RALSAVIA.Application.ViewModels
{
    public delegate void SetSearchFocusEventHandler();
}
