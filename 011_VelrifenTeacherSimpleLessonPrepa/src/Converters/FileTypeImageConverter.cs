/*
 * Turns a file extension into the icon shown beside the file, loading one of the PNG resources in
 * this assembly and falling back to a generic icon.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.Windows;

namespace Velrifen.TeacherSimple.LessonPreparation.Converters
{
   public class FileTypeImageConverter : IValueConverter
    {

       #region 实现IValueConvert接口----

       public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
       {
           // A value that is not a string becomes null here and falls through to the default icon.
           string ext = value as string;
           // A leading dot is removed, so ".docx" and "docx" both match the same case.
           if (!string.IsNullOrEmpty(ext) && ext.StartsWith("."))
           {
               ext = ext.Substring(1);
           }
           BitmapImage image = null;
           // The match is case-sensitive: "DOCX" or ".PDF" get the generic icon.
           switch (ext)
           {
               case "doc":
               case "docx":
                   // Each call builds a new BitmapImage from a pack URI into this assembly's
                   // Images/FileType folder.
                   image = new BitmapImage(new Uri("pack://application:,,,/Velrifen.TeacherSimple.LessonPreparation;component/Images/FileType/word.png", UriKind.RelativeOrAbsolute));
                   break;
               case "rar":
               case "zip":
                   image = new BitmapImage(new Uri("pack://application:,,,/Velrifen.TeacherSimple.LessonPreparation;component/Images/FileType/rar.png", UriKind.RelativeOrAbsolute));
                   break;
               case "ppt":
               case "pptx":
                   image = new BitmapImage(new Uri("pack://application:,,,/Velrifen.TeacherSimple.LessonPreparation;component/Images/FileType/ppt.png", UriKind.RelativeOrAbsolute));
                   break;
               case "xls":
               case "xlsx":
                   image = new BitmapImage(new Uri("pack://application:,,,/Velrifen.TeacherSimple.LessonPreparation;component/Images/FileType/excel.png", UriKind.RelativeOrAbsolute));
                   break;
               case "pdf":
                   image = new BitmapImage(new Uri("pack://application:,,,/Velrifen.TeacherSimple.LessonPreparation;component/Images/FileType/pdf.png", UriKind.RelativeOrAbsolute));
                   break;
               case "txt":
                   image = new BitmapImage(new Uri("pack://application:,,,/Velrifen.TeacherSimple.LessonPreparation;component/Images/FileType/txt.png", UriKind.RelativeOrAbsolute));
                   break;
               // jpg, png and bmp share one icon; other image extensions such as jpeg are not
               // listed and get the generic one.
               case "jpg":
               case "png":
               case "bmp":
                   image = new BitmapImage(new Uri("pack://application:,,,/Velrifen.TeacherSimple.LessonPreparation;component/Images/FileType/jpg.png", UriKind.RelativeOrAbsolute));
                   break;
               // avi, rm, rmvb and mp4 share the video icon.
               case "avi":
               case "rm":
               case "rmvb":
               case "mp4":
                   image = new BitmapImage(new Uri("pack://application:,,,/Velrifen.TeacherSimple.LessonPreparation;component/Images/FileType/mp4.png", UriKind.RelativeOrAbsolute));
                   break;
               // mp3, wav and wma share the audio icon.
               case "mp3":
               case "wav":
               case "wma":
                   image = new BitmapImage(new Uri("pack://application:,,,/Velrifen.TeacherSimple.LessonPreparation;component/Images/FileType/mp3.png", UriKind.RelativeOrAbsolute));
                   break;
               // The default also covers null and empty input.
               default:
                   image = new BitmapImage(new Uri("pack://application:,,,/Velrifen.TeacherSimple.LessonPreparation;component/Images/FileType/other.png", UriKind.RelativeOrAbsolute));
                   break;
           }

           // Every branch assigns an image, so the result is never null.
           return image;
       }

       public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
       {
           throw new NotSupportedException();
       }

       #endregion
    }
}
