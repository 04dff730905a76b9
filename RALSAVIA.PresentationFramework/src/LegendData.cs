/*
 * Holds a text label and an image path, both settable after construction.
 */
namespace Ixrano.RALSAVIA.PresentationFramework
{
    public class LegendData
    {
        public LegendData(string text, string imagePath)
        {
            Text = text;
            ImagePath = imagePath;
        }

        public string Text { get; set; }

        public string ImagePath { get; set; }
    }
}
