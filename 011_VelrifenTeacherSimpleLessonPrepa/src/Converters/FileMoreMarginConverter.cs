/*
 * Computes the left margin that shifts the expanded file list as the product of a position and a
 * step width.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace Velrifen.TeacherSimple.LessonPreparation.Converters
{
    /// <summary>
    /// 设置展开文件列表的margin负值
    /// </summary>
   public class FileMoreMarginConverter: IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            foreach (object value in values)
            {
                if (value == DependencyProperty.UnsetValue)
                {
                    return new Thickness(0, 0, 0, 0);
                }
            }

            // values[0] goes through ToInt32, so a fractional position is rounded before use.
            double position = System.Convert.ToInt32(values[0]);

            // Example: position 2 and width -100 give Thickness(-200, 0, 0, 0).
            return new Thickness(System.Convert.ToDouble(values[1]) * position, 0, 0, 0);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
