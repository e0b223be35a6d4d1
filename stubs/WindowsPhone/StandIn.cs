// Stand-in for the phone (not Windows Phone code): what the host tells the phone and what the
// phone shows the host. PhoneHost fills these; the stand-in classes read them and report through
// Report.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("PhoneHost")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("QRCodeOffline.Tests")]

namespace Microsoft.Phone
{
    public static class StandIn
    {
        /// <summary>The folder that holds everything the phone keeps (PHONE_HOME, default ./phone).</summary>
        public static string Home = Environment.GetEnvironmentVariable("PHONE_HOME") ?? "phone";

        /// <summary>Each line the phone shows the host: "navigated: ...", "message: ...", "task: ...".</summary>
        public static Action<string> Report = Console.WriteLine;

        /// <summary>Answers for the next message boxes; OK when empty.</summary>
        public static Queue<MessageBoxResult> Answers = new Queue<MessageBoxResult>();

        /// <summary>The picture file the camera sees, null for none.</summary>
        public static string CameraPicture;

        /// <summary>What the photo chooser returns next: a picture file, or null for cancel.</summary>
        public static string NextPhoto;

        public static string PathIn(string folder, string path)
        {
            string dir = Path.Combine(Home, folder);
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, (path ?? "").TrimStart('/', '\\'));
        }
    }
}
