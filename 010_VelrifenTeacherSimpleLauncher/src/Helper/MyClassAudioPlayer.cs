/*
 * Provides one shared MyClassAudioPlayer, created lazily on first access.
 */
using AudioUtility;

namespace Velrifen.TeacherSimple.Launcher.Helper
{
    public class MyClassAudioPlayer : AudioConvertPlayer
    {
        private static MyClassAudioPlayer instance = null;
        private static readonly object lockObj = new object();

        /// <summary>
        /// Double-checked lock: the lock is taken only while the instance is still null, and the
        /// second check stops two threads from each creating a player.
        /// </summary>
        public static MyClassAudioPlayer Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new MyClassAudioPlayer();
                        }
                    }
                }
                return instance;
            }
        }
        private MyClassAudioPlayer()
        {

        }

    }
}
