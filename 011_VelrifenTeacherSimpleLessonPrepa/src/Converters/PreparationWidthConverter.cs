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
            double minCardWidth = System.Convert.ToDouble(parameter);
            // Example: width 1000 and parameter 240 give 980 usable, floor(980 / 240) = 4 cards,
            // each 245 wide.
            double usableWidth = System.Convert.ToDouble(value) - 20;
            int cardCount = (int)Math.Floor(usableWidth / minCardWidth);
            // When even one minimum-width card does not fit, the single card takes all usable
            // width.
            if (cardCount == 0)
            {
                return usableWidth;
            }
            else
            {
                return usableWidth / cardCount;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
