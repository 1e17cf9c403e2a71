// Stand-in for the online speech service that 021's BaiduSpeechAdaptor calls (a cloud service).
// Usage: BaiduSpeechServer.exe <port> <apiKey> <secretKey> [host]   (host defaults to localhost)
// then set in setting.ini beside the client:
//   [SpeechServiceOption]
//   TokenUrl="http://localhost:<port>/oauth/2.0/token"
//   RecognitionUrl="http://localhost:<port>/server_api"
//   ApiKey="<apiKey>"
//   SecretKey="<secretKey>"
using System;

namespace BaiduSpeechServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 3 || !int.TryParse(args[0], out port))
            {
                Console.WriteLine("usage: BaiduSpeechServer <port> <apiKey> <secretKey> [host]");
                return 1;
            }
            string host = args.Length > 3 ? args[3] : "localhost";
            var server = new SpeechServer(args[1], args[2]);
            string prefix = string.Format("http://{0}:{1}/", host, port);
            server.Start(prefix);
            Console.WriteLine("Speech service stand-in on {0}; press Enter to stop.", prefix);
            Console.ReadLine();
            server.Stop();
            return 0;
        }
    }
}
