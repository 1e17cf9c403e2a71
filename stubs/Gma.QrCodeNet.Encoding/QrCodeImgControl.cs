// Stand-in for QrCode.Net's WPF QrCodeImgControl (not served): an Image showing the QR code of
// Text, encoded with QRCoder and drawn as one dark square per module inside a light quiet zone.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using QRCoder;

namespace Gma.QrCodeNet.Encoding
{
    public enum ErrorCorrectionLevel
    {
        L,
        M,
        Q,
        H
    }
}

namespace Gma.QrCodeNet.Encoding.Windows.WPF
{
    public class QrCodeImgControl : Image
    {
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(QrCodeImgControl), new PropertyMetadata(null, OnCodeChanged));

        public static readonly DependencyProperty ErrorCorrectLevelProperty =
            DependencyProperty.Register("ErrorCorrectLevel", typeof(ErrorCorrectionLevel), typeof(QrCodeImgControl), new PropertyMetadata(ErrorCorrectionLevel.M, OnCodeChanged));

        public QrCodeImgControl()
        {
            Stretch = Stretch.Uniform;
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public ErrorCorrectionLevel ErrorCorrectLevel
        {
            get { return (ErrorCorrectionLevel)GetValue(ErrorCorrectLevelProperty); }
            set { SetValue(ErrorCorrectLevelProperty, value); }
        }

        private static void OnCodeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            QrCodeImgControl control = (QrCodeImgControl)d;
            control.Source = string.IsNullOrEmpty(control.Text) ? null : Draw(control.Text, control.ErrorCorrectLevel);
        }

        private static ImageSource Draw(string text, ErrorCorrectionLevel level)
        {
            using (QRCodeGenerator generator = new QRCodeGenerator())
            using (QRCodeData data = generator.CreateQrCode(text, (QRCodeGenerator.ECCLevel)System.Enum.Parse(typeof(QRCodeGenerator.ECCLevel), level.ToString())))
            {
                // ModuleMatrix already holds the 4-module quiet zone around the code.
                int size = data.ModuleMatrix.Count;
                GeometryGroup dark = new GeometryGroup();
                for (int y = 0; y < size; y++)
                {
                    for (int x = 0; x < size; x++)
                    {
                        if (data.ModuleMatrix[y][x])
                            dark.Children.Add(new RectangleGeometry(new Rect(x, y, 1, 1)));
                    }
                }
                DrawingGroup drawing = new DrawingGroup();
                drawing.Children.Add(new GeometryDrawing(Brushes.White, null, new RectangleGeometry(new Rect(0, 0, size, size))));
                drawing.Children.Add(new GeometryDrawing(Brushes.Black, null, dark));
                RenderOptions.SetEdgeMode(drawing, EdgeMode.Aliased);
                DrawingImage image = new DrawingImage(drawing);
                image.Freeze();
                return image;
            }
        }
    }
}
