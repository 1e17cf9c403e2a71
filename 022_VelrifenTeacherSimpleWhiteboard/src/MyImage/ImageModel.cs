/*
 * Holds an image's position, size, rotation, z-index and the file key its bitmap is loaded from.
 * It derives from Prism's NotificationObject, so each setter raises PropertyChanged for bound
 * views. No setter compares the old and new value, so setting the same value still raises the
 * event. TinyMapper copies between instances rely on these public read/write properties.
 */
using Microsoft.Practices.Prism.ViewModel;

namespace Velrifen.TeacherSimple.Whiteboard.MyImage
{
    public class ImageModel: NotificationObject
    {
        private string keyName;
        public string KeyName
        {
            get { return keyName; }
            set
            {
                keyName = value;
                RaisePropertyChanged(() => KeyName);
            }
        }

        double left;
        public double Left
        {
            get { return left; }
            set
            {
                left = value;
                RaisePropertyChanged(() => Left);
            }
        }

        double top;
        public double Top
        {
            get { return top; }
            set 
            {
                top = value;
                RaisePropertyChanged(() => Top);
            }
        }

        double width;
        public double Width
        {
            get { return width; }
            set
            {
                width = value;
                RaisePropertyChanged(() => Width);
            }
        }

        double height;
        public double Height
        {
            get { return height; }
            set
            {
                height = value;
                RaisePropertyChanged(() => Height);
            }
        }

        double angle;
        public double Angle
        {
            get { return angle; }
            set
            {
                angle = value;
                RaisePropertyChanged(() => Angle);
            }

        }

        int zIndex;
        public int ZIndex
        {
            get { return zIndex; }
            set
            {
                zIndex = value;
                RaisePropertyChanged(() => ZIndex);
            }

        }
    }
}
