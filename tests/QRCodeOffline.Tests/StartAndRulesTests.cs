/*
 * Checks the start page, then calls two pieces of logic directly: the result parser's choice of
 * kind for a few payloads, and the relative-date text the history shows.
 */
using System;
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
                // A plain start lands on the camera page with its preview canvas and an app bar of
                // four buttons followed by two menu items, in this order.
                string screen = phone.Run("start", "screen");
                Assert.Contains("page: /MainPage.xaml\n", screen);
                Assert.Contains("_previewCanvas: Canvas", screen);
                Assert.Contains("button: create\nbutton: open\nbutton: about\nbutton: recent\nmenu: feedback\nmenu: rate\n", screen);
            }
        }

        [Fact]
        public void The_first_commit_parsers_decide_before_the_others()
        {
            // The number stops before the question mark, so only 555 remains.
            Assert.Equal("555", ((TelParsedResult)ResultParser.parseResult(new Result("TEL:555?x=1", null, null, BarcodeFormat.QR_CODE))).Number);
            // A mailto with an empty address takes both the address and the subject from its
            // query.
            EmailAddressParsedResult mail = (EmailAddressParsedResult)ResultParser.parseResult(new Result("mailto:?to=ana@example.org&subject=Hi", null, null, BarcodeFormat.QR_CODE));
            Assert.Equal("ana@example.org", mail.EmailAddress);
            Assert.Equal("Hi", mail.Subject);
            // URLTO takes the text before the URL as its title.
            URIParsedResult uri = (URIParsedResult)ResultParser.parseResult(new Result("URLTO:Site:http://example.org", null, null, BarcodeFormat.QR_CODE));
            Assert.Equal("Site", uri.Title);
            // A digits-only payload in a QR code still parses as plain text.
            Assert.Equal(ParsedResultType.TEXT, ResultParser.parseResult(new Result("01234565", null, null, BarcodeFormat.QR_CODE)).Type);
        }

        [Fact]
        public void Relative_dates_take_each_unit_branch()
        {
            // Each span lies inside one unit's range with some margin, so time spent running the
            // test cannot push it into another branch. For example, 30.2 seconds still reads as 30
            // seconds, and 800 days as 2 years.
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
    }
}
