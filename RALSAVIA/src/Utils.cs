/*
 * Static helpers for the WPF application that read shared state from
 * ConfigurationManager.Configuration, for developer mode and language, or from the current
 * Application, for its windows and resource streams. The cursor cache is the only state kept
 * between calls. ChangeSchemeEvent passes a scheme name from ChangeScheme to whatever has
 * subscribed. Failures mostly turn into a fallback value, such as null, an empty string or false,
 * rather than being thrown.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Ixrano.RALSAVIA.Infrastructure.Configuration;
using Ixrano.RALSAVIA.Logic;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;
using Ixrano.RALSAVIA.PresentationFramework;
using UserFunction = Ixrano.RALSAVIA.Logic.UserFunction;

namespace Ixrano.RALSAVIA.Application
{
    public static class Utils
    {
        /// <summary>
        /// Gets the text with the given key.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetText(string key)
        {
            string result;

            try
            {
                // A lookup that throws is treated like a missing text.
                result = UIResources.Get<string>("RALSAVIA", key);
            }
            catch (Exception)
            {
                result = null;
            }

            // In developer mode a missing text throws with the key in the message; otherwise the
            // caller gets an empty string, never null.
            if (result == null && ConfigurationManager.Configuration.DeveloperMode)
            {
                throw new ArgumentException("Could not find text resource for key with ID: " + key);
            }

            return result ?? String.Empty;
        }

        /// <summary>
        /// Creates an image out of the resource path.
        /// </summary>
        /// <param name="resourcePath">
        /// </param>
        /// <returns>
        /// Image
        /// </returns>
        public static Image CreateImage(string resourcePath)
        {
            var image = new Image { Width = 100 };
            var bmpImage = new BitmapImage();
            // A BitmapImage's properties can only be set between BeginInit and EndInit, so the
            // source and decode width must be set before EndInit starts the decode.
            bmpImage.BeginInit();
            // The path must be an absolute URI, since the one-argument Uri constructor rejects a
            // relative string.
            bmpImage.UriSource = new Uri(resourcePath);
            bmpImage.DecodePixelWidth = 100; // use decode pixel width to decrease pixel resolution to make the UI fast, this has however no impact on the actual project.
            bmpImage.EndInit();

            image.Source = bmpImage;
            return image;
        }

        /// <summary>
        /// The cursor in the given file of the application's Resources folder. Each cursor is loaded
        /// once and kept; its resource stream is closed after loading.
        /// </summary>
        public static System.Windows.Input.Cursor GetCursor(string fileName)
        {
            if (!Cursors.TryGetValue(fileName, out var cursor))
            {
                using (Stream stream = System.Windows.Application.GetResourceStream(new Uri("pack://application:,,,/RALSAVIA;component/Resources/" + fileName, UriKind.RelativeOrAbsolute)).Stream)
                {
                    cursor = new System.Windows.Input.Cursor(stream);
                }
                // The cursor is stored only after it has loaded, so a failed load leaves no entry
                // and the next call tries again.
                Cursors[fileName] = cursor;
            }
            return cursor;
        }

        private static readonly System.Collections.Generic.Dictionary<string, System.Windows.Input.Cursor> Cursors =
            new System.Collections.Generic.Dictionary<string, System.Windows.Input.Cursor>();

        /// <summary>
        /// Export a specific canvas to a png file
        /// </summary>
        /// <param name="surface">The surface to export</param>
        public static void ExportToPngInMemory(Canvas surface)
        {
            if (surface == null)
                return;

            // The layout transform is removed so the bitmap shows the canvas unscaled at its own
            // Width and Height; it is put back at the end.
            var oldTransform = surface.LayoutTransform;
            surface.LayoutTransform = null;


            var size = new Size(surface.Width, surface.Height);
            surface.Measure(size);
            surface.Arrange(new Rect(size));

            // At 96 dpi one pixel equals one device-independent unit, so an 800 by 600 canvas
            // gives an 800 by 600 bitmap.
            var renderBitmap =
                new RenderTargetBitmap(
                    (int)size.Width,
                    (int)size.Height,
                    96d,
                    96d,
                    PixelFormats.Pbgra32);
            renderBitmap.Render(surface);

            using (var ms = new MemoryStream())
            {
                var encoderToPng = new PngBitmapEncoder();
                encoderToPng.Frames.Add(BitmapFrame.Create(renderBitmap));
                encoderToPng.Save(ms);

                // A Bitmap read from a stream needs that stream while it lives, so a copy is
                // placed on the clipboard before the memory stream is disposed. The canvas ends up
                // on the clipboard as an image; no file is written.
                using (var streamBitmap = new System.Drawing.Bitmap(ms))
                {
                    System.Windows.Clipboard.SetDataObject(new System.Drawing.Bitmap(streamBitmap));
                }
                ms.Close();
            }

            surface.LayoutTransform = oldTransform;
        }

        /// <summary>
        /// The active window.
        /// </summary>
        /// <returns>
        /// The System.Windows.Window active window.
        /// </returns>
        public static Window ActiveWindow()
        {
            // Any exception, such as one from a null Application.Current or from reading Windows
            // off the UI thread, gives null, as does having no active window.
            try
            {
                foreach (Window window in System.Windows.Application.Current.Windows)
                {
                    if (window.IsActive)
                    {
                        return window;
                    }
                }
            }
            catch
            {
                return null;
            }

            return null;
        }

        public delegate void ChangeSchemeEventHandler(string schemeName);
        public static event ChangeSchemeEventHandler ChangeSchemeEvent;

        public static void ChangeScheme(string schemeName)
        {
            if (ChangeSchemeEvent != null) ChangeSchemeEvent(schemeName);
        }

        /// <summary>The media folder beside the program: one folder per language and "common".</summary>
        public static readonly string MediaPath = Path.Combine(AppContext.BaseDirectory, "RALSAVIADatabases", "RALSAVIA", "media");

        public static bool OpenDocument(string fileReference)
        {
            try
            {
                var language = ConfigurationManager.Configuration.Language;
                // For language en and file guide.pdf, media/en/guide.pdf is tried first, then
                // media/common/guide.pdf. The fallback is not checked, so a file missing from both
                // makes Process.Start throw and the method return false; a null language also ends
                // in false.
                var path = Path.Combine(MediaPath, language, fileReference);

                var docFileInfo = new FileInfo(path);
                if (!docFileInfo.Exists)
                {
                    path = Path.Combine(MediaPath, "common", fileReference);
                }

                // Shell execution opens the file with the program the system associates with its
                // type.
                Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static string GetCompleteExceptionInfo(this Exception ex)
        {
            if (ex == null) return "";

            if (ex.InnerException != null)
            {
                // Each level adds its message and stack trace. The inner exception follows after a
                // blank line, recursing down to the innermost.
                return Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace + Environment.NewLine + Environment.NewLine + ex.InnerException.GetCompleteExceptionInfo();
            }

            return Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace;
        }
    }
}
