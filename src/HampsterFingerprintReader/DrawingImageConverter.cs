/*
 * Converts a System.Drawing image into a WPF bitmap for binding by saving it as PNG into memory
 * and decoding it back. Converting back always throws.
 */
using System;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace HamsterFingerprintReader {
    /// <summary>
    /// Shows a System.Drawing.Image in WPF's Image.
    /// </summary>
    class DrawingImageConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            var image = value as System.Drawing.Image;
            if (image == null) { return null; }
            using (var stream = new MemoryStream()) {
                image.Save(stream, ImageFormat.Png);
                stream.Position = 0;
                // OnLoad decodes the whole stream now, so the frame stays usable after the using
                // block disposes the stream.
                return BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotSupportedException();
        }
    }
}
