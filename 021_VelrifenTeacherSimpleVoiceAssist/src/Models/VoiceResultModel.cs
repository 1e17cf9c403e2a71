namespace Velrifen.TeacherSimple.VoiceAssistant.Models
{
    /// <summary>
    /// JSON reply of the speech service's recognition request; result holds the candidate texts and
    /// is absent when nothing was recognized or the request failed.
    /// </summary>
    public class VoiceResultModel
    {
        public string[] result { get; set; }
    }
}
