/*
 * Provides one shared PromptAudioPlayer, created lazily on first access. It is separate from
 * MyClassAudioPlayer, so prompts use their own player instance.
 */
using AudioUtility;

namespace Velrifen.TeacherSimple.Launcher.Helper
{
    public class PromptAudioPlayer : AudioConvertPlayer
    {
        private static PromptAudioPlayer instance = null;
        private static readonly object lockObj = new object();

        /// <summary>
        /// Double-checked lock: the lock is taken only while the instance is still null, and the
        /// second check keeps it to a single instance.
        /// </summary>
        public static PromptAudioPlayer Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new PromptAudioPlayer();
                        }
                    }
                }
                return instance;
            }
        }
        private PromptAudioPlayer()
        {

        }


    }
}
