/*
 * Exports a bitmap as JPEG to the phone's Pictures library and reports success as a bool instead
 * of throwing.
 */
using System;
using System.IO;
using System.Windows.Media.Imaging;
using Microsoft.Xna.Framework.Media;

namespace taltavo
{
    public static class imageUtils
    {
        /// <summary>
        /// Saves the bitmap as JPEG in the Pictures library under name + ".jpg".
        /// </summary>
        public static bool guardarWriteableBitmap(string name, WriteableBitmap wb)
        {
            try
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    // Encodes at full pixel size with orientation 0 and quality 100; the rewind
                    // that follows lets SavePicture read from the start.
                    wb.SaveJpeg(stream, wb.PixelWidth, wb.PixelHeight, 0, 100);
                    stream.Seek(0, SeekOrigin.Begin);
                    new MediaLibrary().SavePicture(name + ".jpg", stream);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
