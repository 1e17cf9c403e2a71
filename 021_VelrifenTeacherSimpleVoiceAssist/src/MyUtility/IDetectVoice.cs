/*
 * Callback contract receiving detected audio chunks and current volume readings.
 */
using System.Collections.Generic;
namespace Velrifen.TeacherSimple.VoiceAssistant.MyUtility
{
    public interface IDetectVoice
    {
        void OnDetectVoice(List<byte[]> datas);
        void OnCurrentVolume(float volume);
    }
}
