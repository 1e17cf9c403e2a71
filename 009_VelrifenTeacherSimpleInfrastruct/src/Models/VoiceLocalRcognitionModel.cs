namespace Velrifen.TeacherSimple.Infrastructure.Models
{
    /// <summary>
    /// One phrase matched by local recognition and the list it was matched from.
    /// </summary>
    public class VoiceLocalRcognitionModel
    {
        public string Text { get; set; }

        public VoiceLocalTypes VoiceType { get; set; }
    }
}
