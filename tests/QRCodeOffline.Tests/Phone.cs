using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Phone;
using QRCodeOffline;
using taltavo;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QRCodeOffline.Tests
{
    /// <summary>The host on a phone of its own (a new PHONE_HOME), driven as from standard input.</summary>
    public sealed class Phone : IDisposable
    {
        public readonly string Home = Directory.CreateTempSubdirectory("phone").FullName;
        private readonly StringBuilder output = new StringBuilder();
        private readonly PhoneHost.Host host;

        public Phone()
        {
            StandIn.Home = Home;
            StandIn.CameraPicture = null;
            StandIn.NextPhoto = null;
            host = new PhoneHost.Host(new StringWriter(output));
        }

        public App App
        {
            get { return (App)Application.Current; }
        }

        /// <summary>Runs the commands and returns what the phone printed for them.</summary>
        public string Run(params string[] lines)
        {
            int start = output.Length;
            foreach (string line in lines) host.Run(line);
            string printed = output.ToString(start, output.Length - start);
            Assert.DoesNotContain("exception:", printed);
            return printed;
        }

        /// <summary>Waits up to five seconds of timers and queued work for the text to show.</summary>
        public string Until(string text)
        {
            string printed = "";
            for (int i = 0; i < 50 && !printed.Contains(text); i++) printed += Run("wait 100", "screen");
            Assert.Contains(text, printed);
            return printed;
        }

        /// <summary>The settings as a new run of the host on this PHONE_HOME reads them: loaded again from their file.</summary>
        public settingsClass KeptSettings()
        {
            StandIn.Home = StandIn.Home == Home ? Path.Combine(Home, ".") : Home;
            return new settingsClass();
        }

        /// <summary>A PNG file with the QR code of the text, or a blank one for null.</summary>
        public string Picture(string name, string text)
        {
            WriteableBitmap wb = new WriteableBitmap(60, 60);
            wb.FillRectangle(0, 0, 60, 60, Colors.White);
            if (text != null) wb = new qrUtils().crearQRCode(text);
            string path = Path.Combine(Home, name);
            using (FileStream f = File.Create(path)) EditableImage.FromBitmapImage(wb).GetStream().CopyTo(f);
            return path;
        }

        /// <summary>The text of the QR code in the picture, read by the app's own decoder; null for none.</summary>
        public static string Decode(Stream picture)
        {
            comboResult r = qrUtils.DecodeQRfromStream(new com.google.zxing.qrcode.QRCodeReader(), picture, null, false);
            return r == null ? null : r.ResultadoNoParseado.Text;
        }

        public static string Decode(WriteableBitmap wb)
        {
            return Decode(EditableImage.FromBitmapImage(wb).GetStream());
        }

        public void Dispose()
        {
            Directory.Delete(Home, true);
        }
    }
}
