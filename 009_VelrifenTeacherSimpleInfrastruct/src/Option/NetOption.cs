using System.ComponentModel.DataAnnotations;

namespace Velrifen.TeacherSimple.Infrastructure.Option
{
    /// <summary>
    /// Network settings: the school web API base URL (no trailing slash; UrlProgram switches it
    /// between the test and the production server), the local IP the teacher binds to and the
    /// local HTTP port the phone and voice services listen on.
    /// </summary>
    public class NetOption : BasicOption
    {
        private string adaptHttpUrl = "http://home.school-portal.example";

        [Restart]
        public string AdaptHttpUrl
        {
            get { return adaptHttpUrl; }
            set
            {
                adaptHttpUrl = value;
                RaisePropertyChanged(() => AdaptHttpUrl);
            }
        }

        private string ip;

        [Restart]
        public string IP
        {
            get { return ip; }
            set
            {
                ip = value;
                RaisePropertyChanged(() => IP);
            }
        }

        private int httpPort;

        [Restart]
        [Range(1, 65535, ErrorMessage = "端口范围1-65535")]
        public int HttpPort
        {
            get { return httpPort; }
            set
            {
                httpPort = value;
                RaisePropertyChanged(() => HttpPort);
            }
        }

        /// <summary>
        /// True when the configured API address is the test server (as UrlProgram writes it).
        /// </summary>
        public bool IsTest()
        {
            return !string.IsNullOrEmpty(AdaptHttpUrl) && AdaptHttpUrl.Contains("test");
        }
    }
}
