/*
 * Splits the available width into equal card widths, fitting as many cards of the parameter's
 * minimum width as possible after removing a 20 pixel margin.
 */
using System;
using System.Windows.Data;

namespace Velrifen.TeacherSimple.LessonPreparation.Converters
{
   public class PreparationWidthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double par = System.Convert.ToDouble(parameter);
            // Example: width 1000 and parameter 240 give 980 usable, floor(980 / 240) = 4 cards,
            // each 245 wide.
            double pal = System.Convert.ToDouble(value) - 20;
            int num = (int)Math.Floor(pal / par);
            // When even one minimum-width card does not fit, the single card takes all usable
            // width.
            if (num == 0)
            {
                return pal;
            }
            else
            {
                return pal / num;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
