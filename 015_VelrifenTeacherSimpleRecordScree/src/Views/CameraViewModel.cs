/*
 * Supplies the camera choices and the current frame size for CameraView. Load puts a "None" entry
 * with Key 0 first, then adds one entry with Key 1 for each DirectShow video input device, so Key
 * only tells "None" from a real device and the device is opened by Name. If enumeration throws,
 * the error is swallowed and only the entries added so far remain. The first real device is
 * preselected, or "None" when there is none. VideoWidth and VideoHeight are written by the view
 * when the first frame arrives.
 */
using DirectShowLib;
using FFmpegUtility;
using Velrifen.TeacherSimple.RecordScreen.Models;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Win32;
using System.ComponentModel.Composition;
using System.Windows.Interop;
using UIUtility;
using Velrifen.TeacherSimple.RecordScreen;
using Utility;
using System.Collections.ObjectModel;

namespace Velrifen.TeacherSimple.RecordScreen.Views
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export]
    public class CameraViewModel : NotificationObject
    {                
        private ObservableCollection<DeviceDescription> cameras;

        private DeviceDescription selectCamera;

        public CameraViewModel()
        {            
            cameras = new ObservableCollection<DeviceDescription>();                       
        }

        public ObservableCollection<DeviceDescription> Cameras
        {
            get
            {
                return cameras;
            }
        }

        public DeviceDescription SelectCamera
        {
            get
            {
                return selectCamera;
            }
            set
            {
                selectCamera = value;
                RaisePropertyChanged(() => SelectCamera);
            }
        }

        int videoWidth;
        public int VideoWidth
        {
            get
            {
                return videoWidth;
            }
            set
            {
                videoWidth = value;
                RaisePropertyChanged("VideoWidth");
            }
        }

        int videoHeight;
        public int VideoHeight
        {
            get
            {
                return videoHeight;
            }
            set
            {
                videoHeight = value;
                RaisePropertyChanged("VideoHeight");
            }
        }

        /// <summary>
        /// Called once from CameraView's Loaded handler, before any StartCamera.
        /// </summary>
        public void Load()
        {
            DeviceDescription deviceDescription = new DeviceDescription();
            deviceDescription.Key = 0;            
            deviceDescription.Name = "None";
            cameras.Add(deviceDescription);

            try
            {
                foreach (DsDevice di in MultimediaUtil.VideoInputDevices)
                {
                    DeviceDescription deviceDescriptio = new DeviceDescription();
                    deviceDescriptio.Key = 1;                    
                    deviceDescriptio.Name = di.Name;
                    cameras.Add(deviceDescriptio);
                }
            }
            catch
            {

            }

            if(cameras.Count == 1)
            {
                SelectCamera = deviceDescription;
            }
            else
            {
                SelectCamera = cameras[1];
            }
        }
    }
}
