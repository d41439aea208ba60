// Stand-in server: console start. Serves until Ctrl+C.
using System;
using System.Threading;

namespace StandIn.Server
{
    public static class Program
    {
        public static void Main()
        {
            StandInServer server = StandInServer.Start();
            Console.WriteLine("Stand-in server listening on " + server.BaseUrl + " (Ctrl+C stops it)");
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            stop.WaitOne();
            server.Stop();
        }
    }
}
