/*
 * Decides whether the "more files" strip is shown: it is Visible only when the list bound first
 * holds more items than the count bound second, and no third value is supplied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Windows;
using System.Collections;

namespace Velrifen.TeacherSimple.LessonPreparation.Converters
{
   public class FileMoreConverter: IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            foreach (object value in values)
            {
                // If any binding has not resolved yet, the strip stays hidden.
                if (value == DependencyProperty.UnsetValue)
                {
                    return Visibility.Collapsed;//不显示
                }
            }

            // values[0] is expected to implement IList.
            IList list = values[0] as IList;
            int item = System.Convert.ToInt32(values[1]);

            bool isExcept = false;
            // The mere presence of a non-null third value hides the strip, whatever that value is.
            if (values != null && values.Length > 2 && values[2] != null)
            {
                isExcept = true;
            }

            if (isExcept)
            {
                return Visibility.Collapsed;
            }

            // Example: 5 files with 3 shown gives 3 < 5, so Visible; 3 files with 3 shown gives
            // Collapsed.
            if (item < list.Count)
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed;
            }

        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
