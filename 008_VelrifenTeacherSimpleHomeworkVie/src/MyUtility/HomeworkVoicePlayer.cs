/*
 * Provides one shared player for homework voice notes, created lazily on first access.
 */
using AudioUtility;

namespace Velrifen.TeacherSimple.Homework.MyUtility
{
    public class HomeworkVoicePlayer : AudioConvertPlayer
    {
        private static HomeworkVoicePlayer instance = null;
        private static readonly object lockObj = new object();

        public static HomeworkVoicePlayer Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new HomeworkVoicePlayer();
                        }
                    }
                }
                return instance;
            }
        }

        private HomeworkVoicePlayer()
        {
        }
    }
}
