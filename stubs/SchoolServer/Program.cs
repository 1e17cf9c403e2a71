// Stand-in for the school web server that 005's adaptors call (the real one can't be had).
// Usage: SchoolServer.exe <port> <data.json> [host]   (host defaults to localhost)
// then set in setting.ini beside the client:  [NetOption]  AdaptHttpUrl="http://localhost:<port>"
using System;

namespace SchoolServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 2 || !int.TryParse(args[0], out port))
            {
                Console.WriteLine("usage: SchoolServer <port> <data.json> [host]");
                return 1;
            }
            string host = args.Length > 2 ? args[2] : "localhost";
            var server = new SchoolWebServer(SchoolData.Load(args[1]));
            string prefix = string.Format("http://{0}:{1}/", host, port);
            server.Start(prefix);
            Console.WriteLine("School server on {0}; press Enter to stop.", prefix);
            Console.ReadLine();
            server.Stop();
            return 0;
        }
    }
}
