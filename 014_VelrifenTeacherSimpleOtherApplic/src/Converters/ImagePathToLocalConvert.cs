using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Velrifen.TeacherSimple.OtherApplication.Converters
{
    /// <summary>
    /// A file path to an image read into memory (the file stays unlocked): an image file is
    /// loaded as it is, any other file gives the icon Windows shows for it. Null when neither
    /// works.
    /// </summary>
    public class ImagePathToLocalConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return GetImage(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public static ImageSource GetImage(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
            {
                return null;
            }
            try
            {
                string extension = Path.GetExtension(fileName).ToLowerInvariant();
                if (extension == ".png" || extension == ".jpg" || extension == ".jpeg" || extension == ".bmp" || extension == ".ico")
                {
                    BitmapImage image = new BitmapImage();
                    image.BeginInit();
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.UriSource = new Uri(fileName, UriKind.Absolute);
                    image.EndInit();
                    image.Freeze();
                    return image;
                }
                using (System.Drawing.Icon icon = System.Drawing.Icon.ExtractAssociatedIcon(fileName))
                {
                    BitmapSource source = Imaging.CreateBitmapSourceFromHIcon(icon.Handle, new Int32Rect(0, 0, icon.Width, icon.Height), BitmapSizeOptions.FromEmptyOptions());
                    source.Freeze();
                    return source;
                }
            }
            catch
            {
                return null;
            }
        }
    }
}
