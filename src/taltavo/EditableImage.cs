/*
 * Converts a WriteableBitmap into a byte array of red, green, blue and alpha per pixel, then
 * encodes that array as PNG into a memory stream; FromBitmapImage must fill the fields before
 * GetStream is called.
 */
using System.IO;
using System.Windows.Media.Imaging;
using StbImageWriteSharp;

namespace taltavo
{
    /// <summary>
    /// A bitmap that can be written out as PNG.
    /// </summary>
    public class EditableImage
    {
        private int width;
        private int height;
        private byte[] rgba;

        public static EditableImage FromBitmapImage(WriteableBitmap wb)
        {
            EditableImage ei = new EditableImage();
            ei.width = wb.PixelWidth;
            ei.height = wb.PixelHeight;
            ei.rgba = new byte[wb.Pixels.Length * 4];
            for (int i = 0; i < wb.Pixels.Length; i++)
            {
                // Each pixel is a packed ARGB int: 0x80FF2010 gives the bytes FF, 20, 10, 80, from
                // red through alpha, which is the order RedGreenBlueAlpha expects below.
                int p = wb.Pixels[i];
                ei.rgba[4 * i] = (byte)(p >> 16);
                ei.rgba[4 * i + 1] = (byte)(p >> 8);
                ei.rgba[4 * i + 2] = (byte)p;
                ei.rgba[4 * i + 3] = (byte)(p >> 24);
            }
            return ei;
        }

        public Stream GetStream()
        {
            MemoryStream stream = new MemoryStream();
            new ImageWriter().WritePng(rgba, width, height, ColorComponents.RedGreenBlueAlpha, stream);
            stream.Seek(0, SeekOrigin.Begin);
            return stream;
        }
    }
}
