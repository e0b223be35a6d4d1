// Stand-in for Silverlight's System.Windows.Media.Imaging and the WriteableBitmapEx calls: real ARGB pixels.
using System;
using System.IO;
using System.Windows.Controls;

namespace System.Windows.Media.Imaging
{
    public class BitmapSource : ImageSource
    {
        internal int[] Data = new int[0];

        public int PixelWidth { get; internal set; }
        public int PixelHeight { get; internal set; }

        internal void Resize(int width, int height)
        {
            PixelWidth = width;
            PixelHeight = height;
            Data = new int[width * height];
        }
    }

    public class BitmapImage : BitmapSource
    {
        public Uri UriSource { get; set; }

        public BitmapImage() { }

        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
        }

        public void SetSource(Stream streamSource)
        {
            StbImageSharp.ImageResult img = StbImageSharp.ImageResult.FromStream(streamSource, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            Resize(img.Width, img.Height);
            byte[] d = img.Data;
            for (int i = 0; i < Data.Length; i++)
            {
                // Pixels are kept with straight alpha, but Silverlight's WriteableBitmap.Pixels
                // hold premultiplied ARGB. A half-transparent red becomes 0x80FF0000 here, not
                // 0x80800000.
                Data[i] = d[4 * i + 3] << 24 | d[4 * i] << 16 | d[4 * i + 1] << 8 | d[4 * i + 2];
            }
        }
    }

    public class WriteableBitmap : BitmapSource
    {
        public int[] Pixels
        {
            get { return Data; }
        }

        public WriteableBitmap(int pixelWidth, int pixelHeight)
        {
            Resize(pixelWidth, pixelHeight);
        }

        public WriteableBitmap(BitmapSource source)
        {
            PixelWidth = source.PixelWidth;
            PixelHeight = source.PixelHeight;
            Data = (int[])source.Data.Clone();
        }

        /// <summary>The stand-in renderer: only the picture of the first Image in the element is drawn.</summary>
        public WriteableBitmap(UIElement element, Transform transform)
        {
            // The transform argument is ignored here, while Silverlight applies it when it renders
            // the element.
            FrameworkElement fe = element as FrameworkElement;
            Image image = fe == null ? null : FindImage(fe);
            BitmapSource src = image == null ? null : (BitmapSource)image.Source;
            if (fe != null && !double.IsNaN(fe.Width) && !double.IsNaN(fe.Height))
                Resize((int)fe.Width, (int)fe.Height);
            else if (src != null && src.PixelWidth > 0)
                Resize(src.PixelWidth, src.PixelHeight);
            else
                Resize(1, 1);
            if (src != null && src.PixelWidth > 0) Scale(src, this);
        }

        /// <summary>
        /// This is empty in this stub, while in Silverlight it asks for the bitmap to be redrawn.
        /// </summary>
        public void Invalidate() { }

        private static Image FindImage(FrameworkElement e)
        {
            Image image = e as Image;
            if (image != null && image.Source is BitmapSource) return image;
            foreach (FrameworkElement child in e.LogicalChildren())
            {
                image = FindImage(child);
                if (image != null) return image;
            }
            return null;
        }

        /// <summary>Nearest-neighbour copy of src into all of dst.</summary>
        internal static void Scale(BitmapSource src, BitmapSource dst)
        {
            for (int y = 0; y < dst.PixelHeight; y++)
            {
                for (int x = 0; x < dst.PixelWidth; x++)
                {
                    dst.Data[y * dst.PixelWidth + x] = src.Data[(y * src.PixelHeight / dst.PixelHeight) * src.PixelWidth + x * src.PixelWidth / dst.PixelWidth];
                }
            }
        }
    }

    public static class Extensions
    {
        /// <summary>JPEG at the bitmap's own size, which every caller passes; transparent parts come out over white.</summary>
        public static void SaveJpeg(this WriteableBitmap bitmap, Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality)
        {
            byte[] rgb = new byte[bitmap.Pixels.Length * 3];
            for (int i = 0; i < bitmap.Pixels.Length; i++)
            {
                int p = bitmap.Pixels[i];
                int a = (p >> 24) & 255;
                for (int c = 0; c < 3; c++)
                {
                    rgb[3 * i + c] = (byte)((((p >> (16 - 8 * c)) & 255) * a + 255 * (255 - a)) / 255);
                }
            }
            new StbImageWriteSharp.ImageWriter().WriteJpg(rgb, targetWidth, targetHeight, StbImageWriteSharp.ColorComponents.RedGreenBlue, targetStream, quality);
        }

        public static void SetPixel(this WriteableBitmap bmp, int x, int y, Color color)
        {
            // The color is stored with straight alpha, whereas WriteableBitmapEx premultiplies it
            // before it writes the pixel.
            bmp.Pixels[y * bmp.PixelWidth + x] = color.A << 24 | color.R << 16 | color.G << 8 | color.B;
        }

        /// <summary>x2 and y2 are exclusive; the rectangle is clipped to the bitmap.</summary>
        public static void FillRectangle(this WriteableBitmap bmp, int x1, int y1, int x2, int y2, Color color)
        {
            int argb = color.A << 24 | color.R << 16 | color.G << 8 | color.B;
            for (int y = Math.Max(y1, 0); y < Math.Min(y2, bmp.PixelHeight); y++)
            {
                for (int x = Math.Max(x1, 0); x < Math.Min(x2, bmp.PixelWidth); x++)
                {
                    bmp.Pixels[y * bmp.PixelWidth + x] = argb;
                }
            }
        }
    }
}
