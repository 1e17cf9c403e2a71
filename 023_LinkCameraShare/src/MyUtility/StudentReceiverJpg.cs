/*
 * Joins student frames that need no decoding and hands each whole frame straight to
 * DisplayDataEvent. Receive adds packets to packagMessagePool, whose handler is subscribed in
 * Start. That handler passes each packet to StudentVideoPacker and raises the event with the
 * joined bytes. Only Direction and Data are set on the display object; Width and Height keep their
 * defaults.
 */
using Link.CameraShare.Models;
using Link.Infrastructure.Protocol;
using Utility.ThreadSupport;
using FFmpegUtility;

namespace Link.CameraShare.MyUtility
{
    public class StudentReceiverJpg
    {
        StudentVideoPacker studentVideoPacker = new StudentVideoPacker();

        MessagePool<AssistantVideoPackage> packagMessagePool = new MessagePool<AssistantVideoPackage>(); 
        private readonly object lockObj = new object();
        bool isStarted;
        byte direction;

        public event DisplayDataEventHandler DisplayDataEvent; 

        public bool Start()
        {
            lock (lockObj)
            {
                if (!isStarted)
                {
                    isStarted = true;
                    //解包，判断是否一帧数据接收完成，加入视频包队列 
                    packagMessagePool.ProcessDataEvent += new MessagePool<AssistantVideoPackage>.ProcessDataEventHandle(packagMessagePool_ProcessDataEvent);
                    packagMessagePool.Start();
                }
                return isStarted;
            }
        }

        /// <summary>
        /// direction is overwritten by every packet, so a completed frame carries the orientation
        /// of its final packet. The event is raised from inside this handler, so subscribers run on
        /// whatever thread the pool uses.
        /// </summary>
        void packagMessagePool_ProcessDataEvent(AssistantVideoPackage t)
        {
            direction = t.Direction;
            byte[] data = studentVideoPacker.Add(t);
            if (data != null && data.Length > 0)
            {

                StudentBackwardDataH264 displayData = new StudentBackwardDataH264();
                displayData.Direction = direction;
                displayData.Data = data;
                if (DisplayDataEvent != null)
                {
                    DisplayDataEvent(displayData);
                }
            } 
        }

        public void Receive(AssistantVideoPackage assistantVideoPackage)
        {
            packagMessagePool.Add(assistantVideoPackage);
        }

        /// <summary>
        /// Clearing the packer makes the next Start expect frames from index zero again. Returns
        /// the started state, so always false.
        /// </summary>
        public bool Stop()
        {
            lock (lockObj)
            {
                if (isStarted)
                {
                    isStarted = false;
                    packagMessagePool.Dispose(); 
                    packagMessagePool.ProcessDataEvent -= new MessagePool<AssistantVideoPackage>.ProcessDataEventHandle(packagMessagePool_ProcessDataEvent);
                    studentVideoPacker.Clear(); 
                }
                return isStarted;
            }
        }

    }
}
