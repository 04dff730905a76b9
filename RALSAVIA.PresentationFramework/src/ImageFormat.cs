/*
 * Lists three image file formats: PNG, GIF and JPEG.
 */
namespace Ixrano.RALSAVIA.PresentationFramework
{
    public enum ImageFormat
    {
        Png,
        Gif,
        Jpg
    }
}
