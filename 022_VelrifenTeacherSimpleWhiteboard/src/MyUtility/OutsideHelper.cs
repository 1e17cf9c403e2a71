/*
 * Sizes and positions an outside element so that it frames a rotated element. The element's angle
 * picks one of four branches. Each branch computes the axis-aligned bounding box of the rotated
 * rectangle, sizes the outside element to it, works out how far that box reaches above and to the
 * left of the element, and arranges the outside element at that offset. Finally the outside
 * element is turned by the negated angle about its own centre.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Velrifen.TeacherSimple.Whiteboard.MyUtility
{
    public class OutsideHelper
    {
        public static void OnArrangeOverride(FrameworkElement adornedElement, FrameworkElement outsideFe)
        {
            Size finalSize = new Size();
            double top = 0;
            double left = 0;
            double width = 0;
            double height = 0;
            // The angle from MatrixHelper is in degrees; the branches cover 0 to 90, above 90 to
            // 180, between -90 and 0, and everything else, which includes -90 and below.
            double currentAngle = MatrixHelper.GetAngle(adornedElement);
            // A w by h rectangle turned by t has a bounding box w·cos t + h·sin t wide and w·sin t
            // + h·cos t high; the later branches reuse these formulas through 180 − t, −t or 180 +
            // t.
            if (currentAngle >= 0 && currentAngle <= 90)
            {
                //1，4象限
                width = adornedElement.RenderSize.Width * Math.Cos(currentAngle * Math.PI / 180.0) + adornedElement.RenderSize.Height * Math.Sin(currentAngle * Math.PI / 180.0);
                height = adornedElement.RenderSize.Width * Math.Sin(currentAngle * Math.PI / 180.0) + adornedElement.RenderSize.Height * Math.Cos(currentAngle * Math.PI / 180.0);
                finalSize = new Size(width, height);
                outsideFe.Width = width;
                outsideFe.Height = height;
                double atanA = Math.Atan(adornedElement.RenderSize.Height / adornedElement.RenderSize.Width) * 180 / Math.PI;
                double lengthOutsideTriaHypotenuse = Math.Sqrt(Math.Pow(adornedElement.RenderSize.Height, 2) + Math.Pow(adornedElement.RenderSize.Width, 2));
                double adornedElementOutsideAngle = 90 - atanA - currentAngle;
                //往上面走，减去一个值；Math.Cos（） 是求余弦；
                top = (lengthOutsideTriaHypotenuse * Math.Cos(adornedElementOutsideAngle * Math.PI / 180) - adornedElement.RenderSize.Height) / 2;

                // Worked case, 100 by 100 at 0 degrees: atanA 45, diagonal about 141.42, outside
                // angle 45, top (141.42·cos45 − 100)/2 = 0, outSideTriaHeight 50·tan45 = 50, left
                // 50 − 50 − 0 = 0, so the box sits exactly on the element.
                double outSideTriaHeight = height / 2 * Math.Tan(adornedElementOutsideAngle * Math.PI / 180);
                left = adornedElement.RenderSize.Width / 2 - outSideTriaHeight - adornedElement.RenderSize.Height * Math.Sin(currentAngle * Math.PI / 180);

                // top is negated, so a positive rise moves the box upward from the element's own
                // origin.
                outsideFe.Arrange(new Rect(new Point(left, -top), finalSize));
            }
            else if (currentAngle <= 180 && currentAngle > 90)
            {
                //2, 3象限 
                width = adornedElement.RenderSize.Width * Math.Cos((180 - currentAngle) * Math.PI / 180) + adornedElement.RenderSize.Height * Math.Sin((180 - currentAngle) * Math.PI / 180);
                height = adornedElement.RenderSize.Width * Math.Sin((180 - currentAngle) * Math.PI / 180) + adornedElement.RenderSize.Height * Math.Cos((180 - currentAngle) * Math.PI / 180);
                finalSize = new Size(width, height);
                outsideFe.Width = width;
                outsideFe.Height = height;

                double atanA = Math.Atan(adornedElement.RenderSize.Height / adornedElement.RenderSize.Width) * 180 / Math.PI;
                double lengthOutsideTriaHypotenuse = Math.Sqrt(Math.Pow(adornedElement.RenderSize.Height, 2) + Math.Pow(adornedElement.RenderSize.Width, 2));
                // Worked case, 100 by 100 at 180 degrees: width and height 100, outside angle 180
                // − 90 − 45 = 45, top 0, outSideTriaHeight 0 + 50 = 50, left 50 + 50 − 100·cos0 =
                // 0.
                double adornedElementOutsideAngle = currentAngle - 90 - atanA;
                top = (lengthOutsideTriaHypotenuse * Math.Cos(adornedElementOutsideAngle * Math.PI / 180) - adornedElement.RenderSize.Height) / 2;//往上面走，减去一个值；Math.Cos（） 是求余弦；

                double outSideTriaHeight = top * Math.Tan(adornedElementOutsideAngle * Math.PI / 180) + adornedElement.RenderSize.Height * Math.Tan(adornedElementOutsideAngle * Math.PI / 180) / 2;
                left = adornedElement.RenderSize.Width / 2 + outSideTriaHeight - adornedElement.RenderSize.Width * Math.Cos((180 - currentAngle) * Math.PI / 180);

                outsideFe.Arrange(new Rect(new Point(left, -top), finalSize));

            }
            else if (currentAngle < 0 && currentAngle > -90)
            {
                //3,4 象限
                width = adornedElement.RenderSize.Width * Math.Cos(-currentAngle * Math.PI / 180) + adornedElement.RenderSize.Height * Math.Sin(-currentAngle * Math.PI / 180);
                height = adornedElement.RenderSize.Width * Math.Sin(-currentAngle * Math.PI / 180) + adornedElement.RenderSize.Height * Math.Cos(-currentAngle * Math.PI / 180);
                finalSize = new Size(width, height);
                outsideFe.Width = width;
                outsideFe.Height = height;
                double atanA = Math.Atan(adornedElement.RenderSize.Height / adornedElement.RenderSize.Width) * 180 / Math.PI;
                double lengthOutsideTriaHypotenuse = Math.Sqrt(Math.Pow(adornedElement.RenderSize.Height, 2) + Math.Pow(adornedElement.RenderSize.Width, 2));
                // Worked case, 100 by 100 at -45 degrees: width and height about 141.42, outside
                // angle 0, top (141.42 − 100)/2 ≈ 20.71, outSideTriaHeight 0, left 50 − 70.71 ≈
                // −20.71, so the box grows equally on all sides.
                double adornedElementOutsideAngle = 90 - atanA + currentAngle;
                top = (lengthOutsideTriaHypotenuse * Math.Cos(adornedElementOutsideAngle * Math.PI / 180) - adornedElement.RenderSize.Height) / 2;//往上面走，减去一个值；Math.Cos（） 是求余弦

                double outSideTriaHeight = top * Math.Tan(adornedElementOutsideAngle * Math.PI / 180) + adornedElement.RenderSize.Height * Math.Tan(adornedElementOutsideAngle * Math.PI / 180) / 2;
                left = adornedElement.RenderSize.Width / 2 + outSideTriaHeight - adornedElement.RenderSize.Width * Math.Cos(-currentAngle * Math.PI / 180);

                outsideFe.Arrange(new Rect(new Point(left, -top), finalSize));

            }
            else
            {
                //3,4 
                width = adornedElement.RenderSize.Width * Math.Cos((180 + currentAngle) * Math.PI / 180) + adornedElement.RenderSize.Height * Math.Sin((180 + currentAngle) * Math.PI / 180);
                height = adornedElement.RenderSize.Width * Math.Sin((180 + currentAngle) * Math.PI / 180) + adornedElement.RenderSize.Height * Math.Cos((180 + currentAngle) * Math.PI / 180);
                finalSize = new Size(width, height);
                outsideFe.Width = width;
                outsideFe.Height = height;

                double atanA = Math.Atan(adornedElement.RenderSize.Height / adornedElement.RenderSize.Width) * 180 / Math.PI;
                double lengthOutsideTriaHypotenuse = Math.Sqrt(Math.Pow(adornedElement.RenderSize.Height, 2) + Math.Pow(adornedElement.RenderSize.Width, 2));
                // Worked case, 100 by 100 at -90 degrees: width and height 100, outside angle −45,
                // top 0, outSideTriaHeight −50, left 50 + 50 − 100 = 0.
                double adornedElementOutsideAngle = -90 - atanA - currentAngle;
                top = (lengthOutsideTriaHypotenuse * Math.Cos(adornedElementOutsideAngle * Math.PI / 180) - adornedElement.RenderSize.Height) / 2;//往上面走，减去一个值；Math.Cos（） 是求余弦；

                double outSideTriaHeight = top * Math.Tan(adornedElementOutsideAngle * Math.PI / 180) + adornedElement.RenderSize.Height * Math.Tan(adornedElementOutsideAngle * Math.PI / 180) / 2;
                left = adornedElement.RenderSize.Width / 2 - outSideTriaHeight - adornedElement.RenderSize.Height * Math.Sin((180 + currentAngle) * Math.PI / 180);
                outsideFe.Arrange(new Rect(new Point(left, -top), finalSize));
            }
            // The counter-rotation uses the Width and Height set in whichever branch ran, so it
            // turns about the centre of the bounding box.
            Matrix matrix = new Matrix();
            matrix.RotateAt(-currentAngle, outsideFe.Width / 2, outsideFe.Height / 2);
            outsideFe.RenderTransform = new MatrixTransform(matrix);

        }
    }
}
