/*
 * Groups QR helpers. It renders text into a 400x400 QR bitmap, decodes a code from an image stream
 * or a camera luminance buffer, and builds payload strings for phone, SMS, mail, geo, vCard,
 * MECARD and event codes. DecodeQRfromStream also writes App.lastQR as a side effect, which
 * MainPage then saves to history, and returns a comboResult or null. The payload builders only
 * concatenate their arguments; they do no escaping or validation.
 */
using System;
using System.Windows;
using com.google.zxing.qrcode;
using com.google.zxing.common;
using com.google.zxing;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Resources;
using System.IO;
using com.google.zxing.client.result;

namespace taltavo
{
    public class qrUtils
    {
        public WriteableBitmap crearQRCode(String txt)
        {

            
            QRCodeWriter w =new QRCodeWriter();

            // Asks the writer for a 400x400 QR_CODE matrix.
            com.google.zxing.common.ByteMatrix bm = w.encode(txt, BarcodeFormat.QR_CODE, 400, 400);

            sbyte[][] v = bm.Array;

            WriteableBitmap rta = new WriteableBitmap(400, 400);
            // The bitmap starts white; only matrix cells equal to 0 are then painted black.
            rta.FillRectangle(0, 0, rta.PixelWidth, rta.PixelHeight, Colors.White);

            for (int i = 0; i <= v.Length - 1; i++)
            {
                for (int j = 0; j <= v[i].Length - 1; j++)
                {
                    if (v[j][i] == 0)
                    {
                        rta.SetPixel(i, j, Colors.Black);
                    }
                }

            }
            return rta;
        }

        public static comboResult DecodeQRfromStream(QRCodeReader reader,Stream strm, QRCodeOffline.PhotoCameraLuminanceSource lumi,bool esLuminanciaQ)
        {
            byte[] luminaceStr=null;
            HybridBinarizer hb = null;
            // When esLuminanciaQ is true, lumi is used directly and strm is ignored. Otherwise the
            // stream is decoded into a bitmap and thresholded.
            if (esLuminanciaQ) hb = new HybridBinarizer(lumi);
            else
            {
                BitmapImage bi = new BitmapImage();
                // Image decoding happens outside the try block, so a failure there propagates to
                // the caller instead of returning null.
                bi.SetSource(strm);
                WriteableBitmap wb = new WriteableBitmap(bi);

                luminaceStr = new byte[wb.Pixels.Length];

                for (int i = 0; i < wb.Pixels.Length; i++)
                {
                    // Compares the whole ARGB value as an unsigned number, so alpha must be 0xFF
                    // and the rest must exceed 0x888888, decided first by red. For example,
                    // 0xFFFFFFFF becomes 255 and 0xFF808080 becomes 0.
                    if ((uint)wb.Pixels[i] > 0xFF888888u)
                    {
                        luminaceStr[i] = 255;
                    }
                    else
                    {
                        luminaceStr[i] = 0;

                    }
                }

                 
                // The two-level buffer is wrapped in a luminance source of the bitmap's size, so
                // both branches feed the same HybridBinarizer path.
                QRCodeOffline.PhotoCameraLuminanceSource q = new QRCodeOffline.PhotoCameraLuminanceSource(luminaceStr, wb.PixelWidth, wb.PixelHeight);
                hb = new HybridBinarizer(q);
            }
            BinaryBitmap bitmap = new BinaryBitmap(hb);


            try
            {
                // Decoding throws when no code is found; the catch turns that into a null return
                // and a null lastQR.
                com.google.zxing.Result r = reader.decode(bitmap);
                ParsedResult pr = ResultParser.parseResult(r);

                (Application.Current as QRCodeOffline.App).lastQR = new qrClass(r.Text, pr.DisplayResult.Trim(), pr.Type.ToString(), DateTime.Now);

                // The returned pair holds the raw Result together with its parsed form.
                return new comboResult(r, pr);
            }
            catch (Exception)
            {
                (Application.Current as QRCodeOffline.App).lastQR = null;
                return null;
            }
        }

        public static comboResult DecodeQRfromString(string cadena)
        {
            try
            {               
                // Builds a Result from the text alone, with no raw bytes or result points, so only
                // the parsed type and fields are meaningful. Unlike DecodeQRfromStream, this
                // leaves App.lastQR untouched.
                com.google.zxing.Result r = new com.google.zxing.Result(cadena, null, null, BarcodeFormat.QR_CODE);
                ParsedResult pr = ResultParser.parseResult(r);                
                return new comboResult(r, pr);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public string qrTelToString(string num)
        {
            return "tel:" + num;
        }

        public string qrSMStoString(string num,string text)
        {
            return "smsto:" + num + ":" + text;
        }

        public string qrEmailToString(string email)
        {
            return "mailto:" + email;
        }

        public string qrGEOtoString(string lat,string lon,string q)
        {
            // Commas are turned into dots so decimal commas are accepted. For example, "40,4",
            // "-3,7" and q "Madrid" give "geo:40.4,-3.7?q=Madrid".
            string geo= "geo:" + lat.Replace(',','.') + "," + lon.Replace(',','.');
            // A null or empty q adds no query part.
            if (q != null && q != string.Empty) geo = geo + "?q=" + q;
            return geo;
        }


        public string qrVCardToString(string nombre, string empresa, string tel, string web, string email, string dir, string nota)
        {
            // Fields are separated by Environment.NewLine. Every tag is written even when its
            // value is empty.
            string txt = "BEGIN:VCARD" + Environment.NewLine +
                        "N:" + nombre + Environment.NewLine +
                        "ORG:" + empresa + Environment.NewLine +
                        "TEL:" + tel + Environment.NewLine +
                        "URL:" + web + Environment.NewLine +
                        "EMAIL:" + email + Environment.NewLine +
                        "ADR:" + dir + Environment.NewLine +
                        "NOTE:" + nota + Environment.NewLine +
            "END:VCARD";
            return txt;
        }

        // http://code.google.com/p/zxing/wiki/MECARD
        public string qrMECARDtoString(string nombre, string empresa, string tel, string web, string email, string dir, string nota)
        {
            // Each field ends with ';' and one more ';' closes the card, so the text always ends
            // in ";;".
            string txt = "MECARD:" +
                        "N:" + nombre + ";" +
                        "ORG:" + empresa + ";" +
                        "TEL:" + tel + ";" +
                        "URL:" + web + ";" +
                        "EMAIL:" + email + ";" +
                        "ADR:" + dir + ";" +
                        "NOTE:" + nota + ";" +
                        ";";
            return txt;
        }

        //http://zxing.appspot.com/generator/faq#9
        //BEGIN:VEVENT
        //SUMMARY:event
        //DTSTART:19990510T160000Z
        //DTEND:19990510T163000Z
        //LOCATION:Velvet Hammer, London (WC2)
        //DESCRIPTION:Project catch-up prior to go live
        //END:VEVENT


        //BEGIN:VEVENT
        //SUMMARY:Hackathon Ideas
        //DTSTART;VALUE=DATE:20090312
        //DTEND;VALUE=DATE:20090313
        //LOCATION:www.hackday.org
        //DESCRIPTION:All day hackery
        //END:VEVENT

        public string qrEventToString(string titulo,DateTime start, DateTime end,string location, string description, Boolean TodoElDia)
        {
            string txt;

            // Timed events use UTC date-time stamps. All-day events use date-only stamps with
            // VALUE=DATE.
            if (!TodoElDia)
            {
                txt = "BEGIN:VEVENT" + Environment.NewLine +
                      "SUMMARY:" + titulo + Environment.NewLine +
                      "DTSTART:" + FechaYhoraToString(start) +  Environment.NewLine +
                      "DTEND:" + FechaYhoraToString(end) + Environment.NewLine +
                      "LOCATION:" + location + Environment.NewLine +
                      "DESCRIPTION:" + description + Environment.NewLine +
                      "END:VEVENT";
            }
            else
            {
                txt = "BEGIN:VEVENT" + Environment.NewLine +
                      "SUMMARY:" + titulo + Environment.NewLine +
                      "DTSTART;VALUE=DATE:" + FechaToString(start) + Environment.NewLine +
                      "DTEND;VALUE=DATE:" + FechaToString(end) + Environment.NewLine +
                      "LOCATION:" + location + Environment.NewLine +
                      "DESCRIPTION:" + description + Environment.NewLine +
                      "END:VEVENT";
            }
            return txt;
        }

        private string FechaYhoraToString(DateTime fecha)
        {
            // Produces yyyyMMddTHHmmss in UTC followed by Z, zero-padded, so hour 9 becomes "09".
            fecha = fecha.ToUniversalTime();
            string txt = fecha.Date.Year.ToString("0000") + fecha.Date.Month.ToString("00") + fecha.Date.Day.ToString("00") + "T" + fecha.Hour.ToString("00") + fecha.Minute.ToString("00") + fecha.Second.ToString("00") + "Z";

            return txt;
        }
        private string FechaToString(DateTime fecha)
        {
            // Unlike FechaYhoraToString, this does no UTC conversion, so the date is taken as the
            // DateTime holds it, zero-padded to yyyyMMdd.
            string txt = fecha.Date.Year.ToString("0000") + fecha.Date.Month.ToString("00") + fecha.Date.Day.ToString("00");

            return txt;
        }
    
    }
}
