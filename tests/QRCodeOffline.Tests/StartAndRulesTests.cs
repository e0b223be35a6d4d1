using System;
using System.Collections.Generic;
using System.IO;
using com.google.zxing;
using com.google.zxing.client.result;
using taltavo;
using Xunit;

namespace QRCodeOffline.Tests
{
    public class StartAndRulesTests
    {
        [Fact]
        public void Start_opens_the_camera_page_with_its_app_bar()
        {
            using (Phone phone = new Phone())
            {
                string screen = phone.Run("start", "screen");
                Assert.Contains("page: /MainPage.xaml\n", screen);
                Assert.Contains("_previewCanvas: Canvas", screen);
                Assert.Contains("button: create\nbutton: open\nbutton: about\nbutton: recent\nmenu: feedback\nmenu: rate\n", screen);
            }
        }

        [Fact]
        public void A_created_code_reads_back_and_a_blank_picture_reads_nothing()
        {
            using (Phone phone = new Phone())
            {
                phone.Run("start");
                string text = "Hola, ¿qué tal? 123";
                Assert.Equal(text, Phone.Decode(new qrUtils().crearQRCode(text)));
                Assert.Equal(text, phone.App.lastQR.TextoFull);
                Assert.Null(Phone.Decode(File.OpenRead(phone.Picture("blank.png", null))));
                Assert.Null(phone.App.lastQR);
            }
        }

        [Fact]
        public void Each_payload_of_the_create_page_parses_as_its_kind()
        {
            qrUtils qr = new qrUtils();
            Dictionary<string, ParsedResultType> kinds = new Dictionary<string, ParsedResultType>
            {
                { "hola", ParsedResultType.TEXT },
                { qr.qrSMStoString("555", "hola"), ParsedResultType.SMS },
                { qr.qrTelToString("555"), ParsedResultType.TEL },
                { qr.qrEmailToString("ana@example.org"), ParsedResultType.EMAIL_ADDRESS },
                { qr.qrGEOtoString("40,5", "-3,7", ""), ParsedResultType.GEO },
                { qr.qrVCardToString("Ana", "Acme", "555", "http://a.example", "a@b.example", "Calle 1", "hi"), ParsedResultType.ADDRESSBOOK },
                { qr.qrMECARDtoString("Ana", "Acme", "555", "http://a.example", "a@b.example", "Calle 1", "hi"), ParsedResultType.ADDRESSBOOK },
                { qr.qrEventToString("Fiesta", new DateTime(2026, 12, 24, 18, 30, 0), new DateTime(2026, 12, 24, 20, 0, 0), "Casa", "x", false), ParsedResultType.CALENDAR },
                { qr.qrEventToString("Fiesta", new DateTime(2026, 12, 24), new DateTime(2026, 12, 25), "Casa", "x", true), ParsedResultType.CALENDAR },
                { "http://example.org", ParsedResultType.URI },
            };
            foreach (KeyValuePair<string, ParsedResultType> k in kinds)
            {
                Assert.Equal(k.Value, qrUtils.DecodeQRfromString(k.Key).ResultadoParseado.Type);
            }
            SMSParsedResult sms = (SMSParsedResult)qrUtils.DecodeQRfromString("smsto:555:hola").ResultadoParseado;
            Assert.Equal("555", sms.Number);
            Assert.Equal("hola", sms.Body);
            GeoParsedResult geo = (GeoParsedResult)qrUtils.DecodeQRfromString("geo:40.5,-3.7").ResultadoParseado;
            Assert.Equal(-3.7, geo.Longitude);
        }

        [Fact]
        public void The_first_commit_parsers_decide_before_the_others()
        {
            Assert.Equal("555", ((TelParsedResult)ResultParser.parseResult(new Result("TEL:555?x=1", null, null, BarcodeFormat.QR_CODE))).Number);
            EmailAddressParsedResult mail = (EmailAddressParsedResult)ResultParser.parseResult(new Result("mailto:?to=ana@example.org&subject=Hi", null, null, BarcodeFormat.QR_CODE));
            Assert.Equal("ana@example.org", mail.EmailAddress);
            Assert.Equal("Hi", mail.Subject);
            URIParsedResult uri = (URIParsedResult)ResultParser.parseResult(new Result("URLTO:Site:http://example.org", null, null, BarcodeFormat.QR_CODE));
            Assert.Equal("Site", uri.Title);
            Assert.Equal(ParsedResultType.PRODUCT, ResultParser.parseResult(new Result("01234565", null, null, BarcodeFormat.UPC_E)).Type);
            Assert.Equal(ParsedResultType.TEXT, ResultParser.parseResult(new Result("01234565", null, null, BarcodeFormat.QR_CODE)).Type);
        }

        [Fact]
        public void Relative_dates_take_each_unit_branch()
        {
            Func<TimeSpan, string> ago = span => relativeDate.ToRelativeDate(DateTime.Now - span);
            Assert.Equal("30 seconds ago", ago(TimeSpan.FromSeconds(30.2)));
            Assert.Equal("about a minute ago", ago(TimeSpan.FromSeconds(90)));
            Assert.Equal("about 45 minutes ago", ago(TimeSpan.FromMinutes(45.1)));
            Assert.Equal("about an hour ago", ago(TimeSpan.FromMinutes(90)));
            Assert.Equal("about 5 hours ago", ago(TimeSpan.FromHours(5.1)));
            Assert.Equal("about a day ago", ago(TimeSpan.FromHours(30)));
            Assert.Equal("about 3 days ago", ago(TimeSpan.FromDays(3.1)));
            Assert.Equal("about 3 months ago", ago(TimeSpan.FromDays(95)));
            Assert.Equal("about 2 years ago", ago(TimeSpan.FromDays(800)));
        }

        [Fact]
        public void Payloads_carry_every_field_and_the_event_dates()
        {
            qrUtils qr = new qrUtils();
            Assert.Equal("geo:40.5,-3.7", qr.qrGEOtoString("40,5", "-3,7", null));
            Assert.Equal("geo:1,2?q=bar", qr.qrGEOtoString("1", "2", "bar"));
            Assert.Equal("BEGIN:VCARD\nN:Ana\nORG:Acme\nTEL:555\nURL:w\nEMAIL:e\nADR:d\nNOTE:n\nEND:VCARD",
                qr.qrVCardToString("Ana", "Acme", "555", "w", "e", "d", "n").Replace("\r", ""));
            Assert.Equal("MECARD:N:Ana;ORG:;TEL:555;URL:;EMAIL:;ADR:;NOTE:;;", qr.qrMECARDtoString("Ana", "", "555", "", "", "", ""));
            string timed = qr.qrEventToString("F", new DateTime(2026, 1, 2, 9, 5, 7), new DateTime(2026, 1, 2, 18, 30, 0), "L", "D", false);
            Assert.Contains("DTSTART:20260102T090507Z\nDTEND:20260102T183000Z\n", timed.Replace("\r", ""));
            string allDay = qr.qrEventToString("F", new DateTime(2026, 1, 2, 9, 5, 7), new DateTime(2026, 1, 3), "L", "D", true);
            Assert.Contains("DTSTART;VALUE=DATE:20260102\nDTEND;VALUE=DATE:20260103\n", allDay.Replace("\r", ""));
        }
    }
}
