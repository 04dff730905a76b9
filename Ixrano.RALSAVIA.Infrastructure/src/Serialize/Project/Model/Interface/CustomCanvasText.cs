/*
 * Immutable free text placed on a canvas at Left/Top, stored together with an item ID and that
 * item's own Left/Top. Every value is kept exactly as passed in.
 */
namespace Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface
{
    public class CustomCanvasText : ISCustomCanvasText
    {
        public CustomCanvasText(string customText, double left, double top, string itemID, double itemLeft, double itemTop)
        {
            CustomText = customText;
            Left = left;
            Top = top;
            ItemID = itemID;
            ItemLeft = itemLeft;
            ItemTop = itemTop;
        }

        public string CustomText { get; }
        public double Left { get; }
        public double Top { get; }
        public string ItemID { get; }
        public double ItemLeft { get; }
        public double ItemTop { get; }
    }
}
