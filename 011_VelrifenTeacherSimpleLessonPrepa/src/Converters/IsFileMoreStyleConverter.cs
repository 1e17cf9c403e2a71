/*
 * Reports whether the file list is in its expanded state, true for any non-null bound value and
 * false for null.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace Velrifen.TeacherSimple.LessonPreparation.Converters
{
   /// <summary>
    /// 判断文件列表是否为展开状态的样式转换
    /// </summary>
   public class IsFileMoreStyleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only null counts as false; an empty string or a boxed false still returns true.
            if (value != null)
            {
                return true;
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
