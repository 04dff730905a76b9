/*
 * Lists every outcome the dialog can report; None is the value before the dialog closes.
 */
namespace Ixrano.RALSAVIA.PresentationFramework
{
    public enum ExtendedMessageBoxResult
    {
        Cancel,
        First,
        No,
        None,
        OK,
        Second,
        Third,
        Yes,
        Undefined
    }
}
