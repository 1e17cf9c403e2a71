using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Utility;
using Velrifen.TeacherSimple.VoiceAssistant.Adaptor;

namespace Velrifen.TeacherSimple.VoiceAssistant.Services
{
    /// <summary>
    /// Sends detected voice segments to the online speech service, one at a time and in the order
    /// they were heard, on its own thread. Start fetches a token with the credentials of
    /// SpeechServiceOption (ConnectedEvent, or DisconnectedEvent and a retry every few seconds);
    /// the register code identifies this client (cuid). Segments heard while not connected are
    /// dropped. A failed request raises DisconnectedEvent and fetches a new token. The recognized
    /// text is passed as the sender of RecognizeEvent.
    /// </summary>
    public class SpeechRecognitionHttpPool
    {
        private const int ReconnectMilliseconds = 5000;

        private readonly string registerCode;
        private readonly object locker = new object();
        private readonly Queue<byte[]> queue = new Queue<byte[]>();
        /// <summary>
        /// The adaptor of the running worker; null when stopped. Each Start gets a new one, so a
        /// worker left over from an earlier run sees it is no longer current and ends.
        /// </summary>
        private BaiduSpeechAdaptor adaptor;
        private bool connected;

        public event EventHandler RecognizeEvent;
        public event EventHandler ConnectedEvent;
        public event EventHandler DisconnectedEvent;

        public SpeechRecognitionHttpPool(string registerCode)
        {
            this.registerCode = registerCode;
        }

        public void Start()
        {
            lock (locker)
            {
                if (adaptor != null)
                    return;
                adaptor = new BaiduSpeechAdaptor();
                connected = false;
                queue.Clear();
                BaiduSpeechAdaptor current = adaptor;
                SpeechServiceOption option = Infrastructure.Option.OptionMgr.Instance.GetSettings<SpeechServiceOption>();
                new Thread(() => Run(current, option)) { IsBackground = true }.Start();
            }
        }

        public void Stop()
        {
            BaiduSpeechAdaptor current;
            lock (locker)
            {
                current = adaptor;
                adaptor = null;
                connected = false;
                queue.Clear();
                Monitor.PulseAll(locker);
            }
            if (current != null)
                current.Stop();
        }

        /// <summary>
        /// Queues one voice segment (its buffers joined, 16 kHz 16-bit mono PCM).
        /// </summary>
        public void Recognition(List<byte[]> datas)
        {
            byte[] data = datas.SelectMany(x => x).ToArray();
            lock (locker)
            {
                if (adaptor == null || !connected || data.Length == 0)
                    return;
                queue.Enqueue(data);
                Monitor.PulseAll(locker);
            }
        }

        private void Run(BaiduSpeechAdaptor current, SpeechServiceOption option)
        {
            string token = null;
            while (true)
            {
                if (token == null)
                {
                    token = Connect(current, option);
                    if (token == null)
                    {
                        lock (locker)
                        {
                            if (adaptor != current)
                                return;
                            Monitor.Wait(locker, ReconnectMilliseconds);
                        }
                        continue;
                    }
                }

                byte[] data;
                lock (locker)
                {
                    while (adaptor == current && queue.Count == 0)
                        Monitor.Wait(locker);
                    if (adaptor != current)
                        return;
                    data = queue.Dequeue();
                }

                string url = string.Format("{0}?dev_pid=1537&cuid={1}&token={2}", option.RecognitionUrl,
                    Uri.EscapeDataString(registerCode ?? string.Empty), Uri.EscapeDataString(token));
                try
                {
                    string[] results = current.Recognition(url, data);
                    string text = results == null ? null : results.FirstOrDefault(x => !string.IsNullOrEmpty(x));
                    if (text != null)
                        Raise(RecognizeEvent, text);
                }
                catch (MsgException ex)
                {
                    LogMgr.Instance.LogException(ex);
                }
                catch (Exception ex)
                {
                    LogMgr.Instance.LogException(ex);
                    token = null;
                    if (!SetConnected(current, false))
                        return;
                }
            }
        }

        /// <summary>
        /// Returns the token, or null when the service refused or could not be reached.
        /// </summary>
        private string Connect(BaiduSpeechAdaptor current, SpeechServiceOption option)
        {
            string url = string.Format("{0}?grant_type=client_credentials&client_id={1}&client_secret={2}", option.TokenUrl,
                Uri.EscapeDataString(option.ApiKey ?? string.Empty), Uri.EscapeDataString(option.SecretKey ?? string.Empty));
            string token = null;
            try
            {
                var model = current.GetToken(url);
                if (model != null && !string.IsNullOrEmpty(model.access_token))
                    token = model.access_token;
            }
            catch (Exception ex)
            {
                LogMgr.Instance.LogException(ex);
            }
            SetConnected(current, token != null);
            return token;
        }

        /// <summary>
        /// Raises ConnectedEvent or DisconnectedEvent; false when the worker is no longer current.
        /// </summary>
        private bool SetConnected(BaiduSpeechAdaptor current, bool value)
        {
            lock (locker)
            {
                if (adaptor != current)
                    return false;
                connected = value;
                if (!value)
                    queue.Clear();
            }
            Raise(value ? ConnectedEvent : DisconnectedEvent, this);
            return true;
        }

        private static void Raise(EventHandler handler, object sender)
        {
            if (handler != null)
                handler(sender, EventArgs.Empty);
        }
    }
}
