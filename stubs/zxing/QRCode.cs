// Stand-in for the com.google.zxing C# port: QR code reading and writing, done by ZXing.Net.
using System;
using System.Collections.Generic;

namespace com.google.zxing.qrcode
{
    public sealed class QRCodeReader
    {
        private readonly ZXing.QrCode.QRCodeReader reader = new ZXing.QrCode.QRCodeReader();
        /// <summary>
        /// TRY_HARDER is passed on every decode. ZXing's QRCodeReader.decode without hints does not
        /// try harder.
        /// </summary>
        private readonly Dictionary<ZXing.DecodeHintType, object> hints = new Dictionary<ZXing.DecodeHintType, object> { { ZXing.DecodeHintType.TRY_HARDER, true } };

        /// <summary>Throws ReaderException when no code is found.</summary>
        public Result decode(BinaryBitmap image)
        {
            LuminanceSource source = image.Binarizer.LuminanceSource;
            byte[] luminance = (byte[])(Array)source.Matrix;
            ZXing.RGBLuminanceSource zsource = new ZXing.RGBLuminanceSource(luminance, source.Width, source.Height, ZXing.RGBLuminanceSource.BitmapFormat.Gray8);
            ZXing.Result r = reader.decode(new ZXing.BinaryBitmap(new ZXing.Common.HybridBinarizer(zsource)), hints);
            reader.reset();
            if (r == null)
            {
                throw new ReaderException("No QR code found");
            }
            ResultPoint[] points = new ResultPoint[r.ResultPoints == null ? 0 : r.ResultPoints.Length];
            for (int i = 0; i < points.Length; i++)
            {
                points[i] = new ResultPoint(r.ResultPoints[i].X, r.ResultPoints[i].Y);
            }
            return new Result(r.Text, null, points, BarcodeFormat.QR_CODE);
        }
    }

    public sealed class QRCodeWriter
    {
        public common.ByteMatrix encode(string contents, BarcodeFormat format, int width, int height)
        {
            // UTF-8 with its ECI: without it ZXing.Net writes ISO-8859-1 and reads accented text back wrong.
            Dictionary<ZXing.EncodeHintType, object> hints = new Dictionary<ZXing.EncodeHintType, object> { { ZXing.EncodeHintType.CHARACTER_SET, "UTF-8" } };
            ZXing.Common.BitMatrix m = new ZXing.QrCode.QRCodeWriter().encode(contents, ZXing.BarcodeFormat.QR_CODE, width, height, hints);
            sbyte[][] rows = new sbyte[m.Height][];
            for (int y = 0; y < m.Height; y++)
            {
                rows[y] = new sbyte[m.Width];
                for (int x = 0; x < m.Width; x++)
                {
                    rows[y][x] = m[x, y] ? (sbyte)0 : (sbyte)-1;
                }
            }
            return new common.ByteMatrix(rows);
        }
    }
}
