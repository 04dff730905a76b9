/*
 * Turns a boolean binding value into a 12-pixel icon bitmap: false gives the connected icon and
 * true the disconnected one, both loaded from pack URIs in the RALSAVIA assembly's resources. A
 * non-boolean value yields null, and converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace Ixrano.RALSAVIA.Application.ValueConverters
{
    /// <summary>
    /// Returns a disconnected icon if true, otherwise a connected icon
    /// </summary>
    public class AllConnectedToIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is bool))
                return null;

            Image img = new Image();
            img.Width = 12;

            var image = new BitmapImage();
            // The source and decode size must be set between BeginInit and EndInit, because the
            // bitmap is initialized from them at EndInit.
            image.BeginInit();
            if (!(bool)value)
                image.UriSource = new Uri(@"pack://application:,,,/RALSAVIA;component/Resources/connected2.png", UriKind.RelativeOrAbsolute);
            else
                image.UriSource = new Uri(@"pack://application:,,,/RALSAVIA;component/Resources/disconnected.png", UriKind.RelativeOrAbsolute);

            // Decoding at 12 by 12 pixels keeps the bitmap at the icon's display size instead of
            // the source file's full resolution.
            image.DecodePixelWidth = 12;
            image.DecodePixelHeight = 12;
            image.EndInit();
            img.Source = image;
            return image;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
