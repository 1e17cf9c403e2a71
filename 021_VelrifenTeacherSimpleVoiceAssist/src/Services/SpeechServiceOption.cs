using Velrifen.TeacherSimple.Infrastructure.Option;

namespace Velrifen.TeacherSimple.VoiceAssistant.Services
{
    /// <summary>
    /// Where the online speech service answers and the application credentials it issued (setting.ini,
    /// section SpeechServiceOption). No credentials ship with the code; a run against another
    /// server, e.g. the stand-in on this machine, sets both URLs.
    /// </summary>
    public class SpeechServiceOption : BasicOption
    {
        private string tokenUrl = "https://openapi.baidu.com/oauth/2.0/token";

        public string TokenUrl
        {
            get { return tokenUrl; }
            set { tokenUrl = value; RaisePropertyChanged(() => TokenUrl); }
        }

        private string recognitionUrl = "http://vop.baidu.com/server_api";

        public string RecognitionUrl
        {
            get { return recognitionUrl; }
            set { recognitionUrl = value; RaisePropertyChanged(() => RecognitionUrl); }
        }

        private string apiKey;

        public string ApiKey
        {
            get { return apiKey; }
            set { apiKey = value; RaisePropertyChanged(() => ApiKey); }
        }

        private string secretKey;

        public string SecretKey
        {
            get { return secretKey; }
            set { secretKey = value; RaisePropertyChanged(() => SecretKey); }
        }
    }
}
