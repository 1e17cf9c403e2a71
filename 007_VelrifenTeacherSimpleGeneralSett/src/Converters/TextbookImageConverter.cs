/*
 * Turns a textbook file path bound from the UI into the icon that Windows associates with that
 * file. It falls back to a packaged default image when the value is not a string, is empty, or no
 * icon can be obtained. Conversion works one way only.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Interop;

namespace Velrifen.TeacherSimple.GeneralSetting.Converters
{
    public class TextbookImageConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string fileName = value as string;
            ImageSource iconBitmapSource = null;
            if (!string.IsNullOrEmpty(fileName))
            {
                try
                {
                    // Any exception from icon extraction, such as a missing file, is swallowed so
                    // that the default image is shown instead.
                    iconBitmapSource = GetIcon(fileName);
                }
                catch
                {
                }
            }

            if (iconBitmapSource != null)
            {
                return iconBitmapSource;
            }
            return new BitmapImage(new Uri("pack://application:,,,/Velrifen.TeacherSimple.GeneralSetting;component/Images/Ebook/icon_application.png", UriKind.RelativeOrAbsolute));
        }
        /// <summary>
        /// Extracts the associated icon through System.Drawing and copies it into a WPF bitmap
        /// sized to the icon's own width and height.
        /// </summary>
        public ImageSource GetIcon(string fileName)
        {
            //通过.net 根据文件扩展名关联图标  
            using (System.Drawing.Icon NetIcon = System.Drawing.Icon.ExtractAssociatedIcon(fileName))
            {
                //把.net转化成WPF图标  
                return Imaging.CreateBitmapSourceFromHIcon(NetIcon.Handle, new Int32Rect(0, 0, NetIcon.Width, NetIcon.Height), BitmapSizeOptions.FromEmptyOptions());
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
