// Stand-in for the phone: reads one command a line from standard input (see README) until it ends.
using System;

namespace PhoneHost
{
    public static class Program
    {
        public static void Main()
        {
            Host host = new Host(Console.Out);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                host.Run(line);
            }
        }
    }
}
