using System;
using System.Threading;
using TeacherWinlogin.Callback;

namespace TeacherWinlogin
{
    /// <summary>
    /// The helper the system service starts in the user's session with "childID:N" "mainID:N": it
    /// hosts the conversion and slide show services on pipes named with the child ID, tells the
    /// main program it has started, and runs until the main program ends it.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Guid childID, mainID;
            if (args.Length < 2 || !Guid.TryParse(args[0], out childID) || !Guid.TryParse(args[1], out mainID))
            {
                return 1;
            }

            var host = new WinloginHost(childID, mainID);
            host.Open();
            new WinloginCallback(childID, mainID).OnStarted(childID);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
