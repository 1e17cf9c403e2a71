/*
 * Converts an image file path into a uniformly stretched ImageBrush. It returns an opaque white
 * SolidColorBrush instead when the value is not an existing file, the file exceeds 5 MiB, or
 * loading fails.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WpfUtility.Converters
{
    public class BackGroundConverters : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string path = value as string;
            var imageBrush = new System.Windows.Media.ImageBrush();
            if (File.Exists(path))
            {
                try
                {
                    //File.ReadAllBytes(path)加载超大图片文件后,内存一直无法释放 内存溢出
                    FileInfo fi = new FileInfo(path);
                    // 5 * 1024 * 1024 = 5,242,880 bytes; larger files skip decoding and get the
                    // white fallback.
                    if (fi.Length <= (5 * 1024 * 1024))
                    {
                        BitmapImage bitmapImage = new BitmapImage();
                        bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                        bitmapImage.BeginInit();
                        // Decoding from an in-memory copy with OnLoad caching means the bitmap
                        // keeps no handle on the file.
                        bitmapImage.StreamSource = new MemoryStream(File.ReadAllBytes(path));
                        bitmapImage.EndInit();
                        imageBrush.ImageSource = bitmapImage;
                        imageBrush.Stretch = Stretch.Uniform;
                        return imageBrush;
                    }
                }
                catch (Exception)
                {
                }
            }
            return new SolidColorBrush(System.Windows.Media.Color.FromArgb(0xff, 0xff, 0xff, 0xff));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion is one-way; a two-way binding that reaches this method throws.
            throw new NotImplementedException();
        }
    }
}
