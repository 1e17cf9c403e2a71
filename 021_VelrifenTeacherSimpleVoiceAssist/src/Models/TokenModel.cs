namespace Velrifen.TeacherSimple.VoiceAssistant.Models
{
    /// <summary>
    /// JSON reply of the speech service's token request (client credentials).
    /// </summary>
    public class TokenModel
    {
        public string access_token { get; set; }
    }
}
