// Stand-in for the school web server that 005's adaptors call (the real one can't be had).
// Usage: SchoolServer.exe <port> <data.json> [host]   (host defaults to localhost)
// then set in setting.ini beside the client:  [NetOption]  AdaptHttpUrl="http://localhost:<port>"
// Files the data names are served from the folder "files" beside the data file.
using System;
using System.Threading;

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
            // Without a terminal (started with &, < /dev/null or as a service) it runs until the process is stopped.
            if (Console.ReadLine() == null)
                Thread.Sleep(Timeout.Infinite);
            server.Stop();
            return 0;
        }
    }
}
