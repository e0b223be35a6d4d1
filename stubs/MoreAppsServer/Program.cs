// Stand-in for the app maker's "more apps" server: command line, `-- PORT [FILE]`.
using System;
using System.IO;
using System.Threading;

namespace MoreAppsServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            string file = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "apps.xml");
            new Server(port, file);
            Console.WriteLine("More apps server on http://127.0.0.1:" + port + "/ serving " + file);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
