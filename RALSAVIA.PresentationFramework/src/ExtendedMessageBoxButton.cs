/*
 * Names the preset button sets; the dialog compares configurations by these names.
 */
namespace Ixrano.RALSAVIA.PresentationFramework
{
    public enum ExtendedMessageBoxButton
    {
        FirstSecond,
        FirstSecondThird,
        OK,
        OkCancel,
        YesNo,
        YesNoCancel,
        CancelNoSave
    }
}
