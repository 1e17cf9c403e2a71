using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WpfUtility.Controls
{
    /// <summary>
    /// A button that may paint an embedded image as its background. BackgroundIconEmbed takes a
    /// pack path such as "/Assembly;Component/Image/x.png" (or a full URI); setting it replaces
    /// Background with that image.
    /// </summary>
    public class IconButton : Button
    {
        public static readonly DependencyProperty BackgroundIconEmbedProperty =
            DependencyProperty.Register("BackgroundIconEmbed", typeof(string), typeof(IconButton), new PropertyMetadata(null, OnBackgroundIconEmbedChanged));

        public string BackgroundIconEmbed
        {
            get { return (string)GetValue(BackgroundIconEmbedProperty); }
            set { SetValue(BackgroundIconEmbedProperty, value); }
        }

        private static void OnBackgroundIconEmbedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            string path = e.NewValue as string;
            if (string.IsNullOrEmpty(path))
                return;
            Uri uri = path.StartsWith("/") ? new Uri("pack://application:,,," + path) : new Uri(path, UriKind.RelativeOrAbsolute);
            ((IconButton)d).Background = new ImageBrush(new BitmapImage(uri)) { Stretch = Stretch.Uniform };
        }
    }
}
