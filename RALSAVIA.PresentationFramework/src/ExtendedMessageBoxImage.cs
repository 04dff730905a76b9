/*
 * Names the status icons the dialog can show; Error and Warning also play a sound.
 */
namespace Ixrano.RALSAVIA.PresentationFramework
{
    public enum ExtendedMessageBoxImage
    {
        Error,
        Information,
        Question,
        Warning,
        None,
        Asterisk = Information
    }
}
