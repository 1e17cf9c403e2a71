/*
 * Declares the callback type that receives one student frame for display.
 */
namespace Link.CameraShare.MyUtility
{
    public delegate void DisplayDataEventHandler(Models.StudentBackwardDataH264 data);
}
