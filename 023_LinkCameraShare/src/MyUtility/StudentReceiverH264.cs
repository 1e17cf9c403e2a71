/*
 * Turns student video packets into decoded frames through three chained message pools. Receive
 * adds packets to packagMessagePool, whose handler joins whole frames with StudentVideoPacker and
 * adds them to h264MessagePool. That handler feeds the H264Decoder, whose callback copies each
 * output image into yuvMessagePool, whose handler raises DisplayDataEvent. Frame orientation
 * travels beside the frames in frameDirections and reaches the output through the shared direction
 * field. Start creates the decoder and subscribes the handlers, so it must run before frames flow;
 * Stop tears them down and resets the packer.
 */
using FFmpegUtility;
using Link.CameraShare.Models;
using Link.Infrastructure.Protocol;
using Utility.ThreadSupport;

namespace Link.CameraShare.MyUtility
{
    public class StudentReceiverH264
    { 
        StudentVideoPacker studentVideoPacker = new StudentVideoPacker();
        private H264Decoder decoder;

        MessagePool<byte[]> h264MessagePool = new MessagePool<byte[]>();
        MessagePool<AssistantVideoPackage> packagMessagePool = new MessagePool<AssistantVideoPackage>(); 
        MessagePool<StudentBackwardDataH264> yuvMessagePool = new MessagePool<StudentBackwardDataH264>();
        private readonly object lockObj = new object();
        bool isStarted;
        /// <summary>
        /// This holds the orientation of the frame currently passed to the decoder. The decoder
        /// callback stamps it on each output image.
        /// </summary>
        byte direction;
        System.Collections.Concurrent.ConcurrentQueue<byte> frameDirections = new System.Collections.Concurrent.ConcurrentQueue<byte>();

        System.Diagnostics.Stopwatch countWatcher = new System.Diagnostics.Stopwatch();
        
        public event DisplayDataEventHandler DisplayDataEvent;


        /// <summary>
        /// Guarded by lockObj so concurrent Start and Stop calls see one consistent isStarted, and
        /// a second Start while running changes nothing. The decoder is created and initialized
        /// before the pools start, so the first frame reaching h264MessagePool has a decoder to go
        /// to. Returns the started state, so always true.
        /// </summary>
        public bool Start()
        {
            lock (lockObj)
            {
                if (!isStarted)
                {
                    isStarted = true;
                    decoder = new H264Decoder(DecoderResultCallback);
                    decoder.Init();

                    h264MessagePool.ProcessDataEvent += new MessagePool<byte[]>.ProcessDataEventHandle(h264MessagePool_ProcessDataEvent);
                    h264MessagePool.Start();


                    yuvMessagePool.ProcessDataEvent += yuvMessagePool_ProcessDataEvent;
                    yuvMessagePool.Start();

                    //解包，判断是否一帧数据接收完成，加入视频包队列 
                    packagMessagePool.ProcessDataEvent += new MessagePool<AssistantVideoPackage>.ProcessDataEventHandle(packagMessagePool_ProcessDataEvent);
                    packagMessagePool.Start();
                }
                return isStarted;
            }
        }

        public void Receive(AssistantVideoPackage assistantVideoPackage)
        {
            packagMessagePool.Add(assistantVideoPackage);
        }

        void packagMessagePool_ProcessDataEvent(AssistantVideoPackage t)
        {
            // The orientation is queued with each whole frame, in the same order as the frames.
            // The packer returns null until the last packet of the expected frame arrives. Only a
            // whole frame is queued for decoding.
            byte[] data = studentVideoPacker.Add(t);
            if (data != null && data.Length > 0)
            {
                frameDirections.Enqueue(t.Direction);
                h264MessagePool.Add(data);
            }
        }

        /// <summary>
        /// If no orientation is queued, direction keeps the value from the previous frame. A frame
        /// the decoder throws on is skipped, so later frames still decode.
        /// </summary>
        void h264MessagePool_ProcessDataEvent(byte[] t)
        {

            byte frameDirection;
            if (frameDirections.TryDequeue(out frameDirection))
                direction = frameDirection;
            if (decoder != null)
            {
                try
                {
                    decoder.InPutData(t);
                }
                catch (System.Exception)
                {
                }
            }
        }
 
        

        void yuvMessagePool_ProcessDataEvent(StudentBackwardDataH264 t)
        { 
            if(DisplayDataEvent!=null)
                DisplayDataEvent(t);
        }

        /// <summary>
        /// Emptying frameDirections together with clearing the packer keeps orientations left from
        /// this session from pairing with frames of the next one. Returns the started state, so
        /// always false.
        /// </summary>
        public bool Stop()
        {
            lock (lockObj)
            {
                if (isStarted)
                {
                    isStarted = false;
                    h264MessagePool.Dispose();
                    h264MessagePool.ProcessDataEvent -= new MessagePool<byte[]>.ProcessDataEventHandle(h264MessagePool_ProcessDataEvent);

                    yuvMessagePool.Dispose();
                    yuvMessagePool.ProcessDataEvent -= yuvMessagePool_ProcessDataEvent;

                    packagMessagePool.Dispose();
                    packagMessagePool.ProcessDataEvent -= new MessagePool<AssistantVideoPackage>.ProcessDataEventHandle(packagMessagePool_ProcessDataEvent);                   
                    studentVideoPacker.Clear();
                    byte dropped;
                    while (frameDirections.TryDequeue(out dropped)) { }
                    decoder.Release();
                }
                return isStarted;
            }
        }

        /// <summary>
        /// The decoder calls this with each output image. It reads the shared direction field, so
        /// the image gets the orientation of the frame most recently taken from frameDirections.
        /// The length bytes at ptr are copied into a new array before queuing, so the queued frame
        /// does not refer to the decoder's buffer. A failure drops only that image.
        /// </summary>
        private void DecoderResultCallback(System.IntPtr ptr, int length, int codeIndex, int width, int height, int i_type)
        {
            try
            {                 
                StudentBackwardDataH264 yuvData = new StudentBackwardDataH264();
                yuvData.Direction = direction;
                yuvData.Data = new byte[length];

                System.Runtime.InteropServices.Marshal.Copy(ptr, yuvData.Data, 0, length);
                yuvData.Height = height;
                yuvData.Width = width;
                yuvMessagePool.Add(yuvData);
            }
            catch (System.Exception)
            {
            }
        }


    }
}
