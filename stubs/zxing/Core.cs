// Stand-in for the com.google.zxing C# port: the core types the app uses (luminance, bitmaps, results).
using System;

namespace com.google.zxing
{
    /// <summary>
    /// Only these five of ZXing's barcode formats exist in this stub.
    /// </summary>
    public enum BarcodeFormat
    {
        QR_CODE,
        UPC_A,
        UPC_E,
        EAN_8,
        EAN_13
    }

    public sealed class ResultPoint
    {
        public ResultPoint(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X { get; private set; }

        public float Y { get; private set; }
    }

    public sealed class Result
    {
        public Result(string text, sbyte[] rawBytes, ResultPoint[] resultPoints, BarcodeFormat format)
        {
            // rawBytes is dropped and the class has no RawBytes property, unlike ZXing's Result,
            // which keeps the raw bytes.
            Text = text;
            ResultPoints = resultPoints;
            BarcodeFormat = format;
        }

        public string Text { get; private set; }

        public ResultPoint[] ResultPoints { get; private set; }

        public BarcodeFormat BarcodeFormat { get; private set; }
    }

    /// <summary>Thrown when no code can be read from the picture.</summary>
    public class ReaderException : Exception
    {
        public ReaderException(string message)
            : base(message)
        {
        }
    }

    public abstract class LuminanceSource
    {
        protected LuminanceSource(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }

        public int Height { get; private set; }

        /// <summary>Width * Height luminance values, row by row.</summary>
        public abstract sbyte[] Matrix { get; }

        public abstract sbyte[] getRow(int y, sbyte[] row);
    }

    public abstract class Binarizer
    {
        protected Binarizer(LuminanceSource source)
        {
            LuminanceSource = source;
        }

        public LuminanceSource LuminanceSource { get; private set; }
    }

    public sealed class BinaryBitmap
    {
        public BinaryBitmap(Binarizer binarizer)
        {
            Binarizer = binarizer;
        }

        public Binarizer Binarizer { get; private set; }
    }
}

namespace com.google.zxing.common
{
    /// <summary>Only carries the source; ZXing.Net's HybridBinarizer does the work in QRCodeReader.</summary>
    public sealed class HybridBinarizer : Binarizer
    {
        public HybridBinarizer(LuminanceSource source)
            : base(source)
        {
        }
    }

    /// <summary>Array[y][x]: 0 is black, -1 (255) is white.</summary>
    public sealed class ByteMatrix
    {
        public ByteMatrix(sbyte[][] array)
        {
            Array = array;
        }

        public sbyte[][] Array { get; private set; }
    }
}

namespace com.google.zxing.oned
{
    public sealed class UPCEReader
    {
        public static string convertUPCEtoUPCA(string upce)
        {
            return ZXing.OneD.UPCEReader.convertUPCEtoUPCA(upce);
        }
    }
}

