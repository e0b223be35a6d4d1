// Stand-in for the phone's camera (Microsoft.Devices, VideoBrush), System.Device.Location and XNA's MediaLibrary.
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Phone;

namespace Microsoft.Devices
{
    public class CameraOperationCompletedEventArgs : EventArgs { }

    public static class CameraButtons
    {
        /// <summary>
        /// Never raised in this stub; on a phone it fires when the camera key is half pressed.
        /// </summary>
        public static event EventHandler ShutterKeyHalfPressed;
    }

    /// <summary>The back camera; its preview is the picture the host gives (StandIn.CameraPicture).</summary>
    public class PhotoCamera : IDisposable
    {
        private string file;
        private byte[] luma;

        public event EventHandler<CameraOperationCompletedEventArgs> Initialized;

        public Size PreviewResolution
        {
            // Fixed at 640x480 here; on a phone the preview resolution depends on the camera.
            get { return new Size(640, 480); }
        }

        public double Orientation
        {
            // Fixed at 90 degrees here; on a phone it reports how the camera sensor is mounted.
            get { return 90; }
        }

        /// <summary>
        /// Does nothing here, while the phone's Focus starts autofocus and later raises
        /// AutoFocusCompleted.
        /// </summary>
        public void Focus() { }

        public void GetPreviewBufferY(byte[] pixelData)
        {
            if (luma == null || file != StandIn.CameraPicture)
            {
                file = StandIn.CameraPicture;
                luma = Preview(file);
            }
            Array.Copy(luma, pixelData, Math.Min(luma.Length, pixelData.Length));
        }

        public void Dispose() { }

        internal void RaiseInitialized()
        {
            Dispatcher.Ui.BeginInvoke(() =>
            {
                if (Initialized != null) Initialized(this, new CameraOperationCompletedEventArgs());
            });
        }

        /// <summary>640x480 luminance: the picture fitted in, centred, on white.</summary>
        private static byte[] Preview(string path)
        {
            byte[] y = new byte[640 * 480];
            for (int i = 0; i < y.Length; i++) y[i] = 255;
            if (path == null) return y;
            StbImageSharp.ImageResult img;
            using (Stream s = File.OpenRead(path))
                img = StbImageSharp.ImageResult.FromStream(s, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            double scale = Math.Min(640.0 / img.Width, 480.0 / img.Height);
            int w = Math.Max(1, (int)(img.Width * scale)), h = Math.Max(1, (int)(img.Height * scale));
            int ox = (640 - w) / 2, oy = (480 - h) / 2;
            byte[] d = img.Data;
            for (int row = 0; row < h; row++)
            {
                for (int col = 0; col < w; col++)
                {
                    int p = 4 * ((row * img.Height / h) * img.Width + col * img.Width / w);
                    int lum = (d[p] * 299 + d[p + 1] * 587 + d[p + 2] * 114) / 1000;
                    y[(oy + row) * 640 + ox + col] = (byte)((lum * d[p + 3] + 255 * (255 - d[p + 3])) / 255);
                }
            }
            return y;
        }
    }
}

namespace System.Windows.Media
{
    public class VideoBrush : Brush
    {
        public void SetSource(Microsoft.Devices.PhotoCamera camera)
        {
            camera.RaiseInitialized();
        }
    }
}

namespace System.Device.Location
{
    public class GeoCoordinate
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }

        public GeoCoordinate(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public override string ToString()
        {
            return Latitude.ToString(CultureInfo.InvariantCulture) + ", " + Longitude.ToString(CultureInfo.InvariantCulture);
        }
    }
}

namespace Microsoft.Xna.Framework.Media
{
    /// <summary>The Pictures library: the folder pictures/ under PHONE_HOME.</summary>
    public class MediaLibrary : IDisposable
    {
        public Picture SavePicture(string name, Stream source)
        {
            using (Stream f = File.Create(StandIn.PathIn("pictures", name)))
                source.CopyTo(f);
            StandIn.Report("picture: " + name);
            return new Picture(name);
        }

        public Picture GetPictureFromToken(string token)
        {
            return new Picture(token);
        }

        public void Dispose() { }
    }

    public class Picture
    {
        public string Name { get; private set; }

        internal Picture(string name)
        {
            Name = name;
        }

        public Stream GetImage()
        {
            return new MemoryStream(File.ReadAllBytes(StandIn.PathIn("pictures", Name)));
        }
    }
}
