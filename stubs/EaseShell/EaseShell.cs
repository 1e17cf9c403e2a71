// Plain stand-in for EaseShell, the launcher's wrapper of the Easemob IM client SDK (a native
// library talking to the Easemob cloud). There is no IM service behind it: it keeps the callbacks
// and never calls them, and a login never succeeds.
using System;

namespace Velrifen.TeacherSimple.Launcher.MyUtility
{
    /// <summary>
    /// The SDK's text message callback: each string comes as a UTF-8 buffer and its length.
    /// </summary>
    public delegate void EaseTextMessageCallback(IntPtr id, int idLength, IntPtr msg, int msgLength, IntPtr from, int fromLength,
        IntPtr to, int toLength, IntPtr ext, int extLength, long timespan, int messageBodyType, int duration,
        IntPtr displayName, int displayNameLength);

    public class EaseShell
    {
        private readonly EaseTextMessageCallback textCallback;
        private readonly Action onConnected;
        private readonly Action onDisconnected;

        public EaseShell(EaseTextMessageCallback textCallback, Action onConnected, Action onDisconnected)
        {
            this.textCallback = textCallback;
            this.onConnected = onConnected;
            this.onDisconnected = onDisconnected;
        }

        public void Init(string appKey, string workPath)
        {
        }

        /// <summary>
        /// False: with no IM service there is no connection to log in on.
        /// </summary>
        public bool Login(string userName, string password)
        {
            return false;
        }

        public void Logout()
        {
        }

        public void Release()
        {
        }
    }
}
