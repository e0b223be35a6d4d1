using System;
using System.Windows.Media;
using com.google.zxing;

namespace QRCodeOffline
{
    /// <summary>
    /// Used to take a photo from the photo camera and create a Silverlight_Zxing LuminanceSource off it.
    /// </summary>
    public class PhotoCameraLuminanceSource : LuminanceSource
    {
        public byte[] PreviewBufferY { get; private set; }

        /// <summary>
        /// Allocates one luminance byte per pixel, so width 640 and height 480 give 307200 bytes.
        /// </summary>
        public PhotoCameraLuminanceSource(int width, int height)
            : base(width, height)
        {
            PreviewBufferY = new byte[width * height];
        }

        /// <summary>
        /// Wraps the caller's buffer by reference. It must hold at least width * height bytes.
        /// </summary>
        public PhotoCameraLuminanceSource(byte[] buffer, int width, int height)
            : base(width, height)
        {
            PreviewBufferY = buffer;
        }

        public override sbyte[] Matrix
        {
            // The cast through Array reuses the same byte buffer as sbyte[], so values above 127
            // read as negative.
            get { return (sbyte[])(Array)PreviewBufferY; }
        }

        public override sbyte[] getRow(int y, sbyte[] row)
        {
            // Useful link : http://stackoverflow.com/questions/999849/how-to-manipulate-byte-array-with-sterams-in-c/999991#999991
            if (row == null || row.Length < Width)
            {
                row = new sbyte[Width];
            }

            for (int i = 0; i < Width; i++)
            {
                // Go to the right color row then select the value corresponding to the passing column. This is the value we are selecting.
                row[i] = (sbyte)PreviewBufferY[y * Width + i];
            }
            return row;
        }
    }
}
