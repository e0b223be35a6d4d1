/*
 * Drives the create pivot through the Phone host and checks each generated code end to end: the
 * payload and kind recorded as the app's last code, the 400x400 picture on the result page, and
 * the text the app's own decoder reads back from that picture. AssertCreated is the shared check,
 * and it ends with back so one phone can step through every pivot item in turn. InMadrid fixes the
 * process time zone around a single check so that calendar times convert to UTC predictably, then
 * restores it. The other tests cover the error messages, saving to the pictures folder, and
 * pinning tiles.
 */
using System;
using System.IO;
using System.Linq;
using taltavo;
using Xunit;

namespace QRCodeOffline.Tests
{
    public class CreateTests
    {
        /// <summary>
        /// Taps generate on the current create page and checks the result page it opens. Carriage
        /// returns are stripped from both the stored text and the decoded text, so multi-line
        /// payloads such as vCards compare against the tests' \n-only strings. The closing back
        /// returns to the create page, so the caller can go on selecting pivot items.
        /// </summary>
        private static void AssertCreated(Phone phone, string payload, string kind)
        {
            Assert.Contains("navigated: /QRgeneradoPage.xaml\n", phone.Run("tap btnGenerarGenerico"));
            Assert.Contains("imageQR: picture 400x400", phone.Run("screen"));
            Assert.Equal(payload, phone.App.lastQR.TextoFull.Replace("\r", ""));
            Assert.Equal(kind, phone.App.lastQR.Tipo);
            // Decoding the shown picture proves that the image itself carries the payload, not
            // just the stored record.
            Assert.Equal(payload, Phone.Decode(phone.App.QRimage).Replace("\r", ""));
            phone.Run("back");
        }

        /// <summary>Runs the action on a phone whose time zone is Madrid's (UTC+1 in December).</summary>
        private static void InMadrid(Action action)
        {
            // The previous TZ, which may be null, is kept so the finally block can put it back.
            // ClearCachedData after each change makes TimeZoneInfo read the local zone again
            // instead of using its cached one.
            string tz = Environment.GetEnvironmentVariable("TZ");
            Environment.SetEnvironmentVariable("TZ", "Europe/Madrid");
            TimeZoneInfo.ClearCachedData();
            try { action(); }
            finally { Environment.SetEnvironmentVariable("TZ", tz); TimeZoneInfo.ClearCachedData(); }
        }

        [Fact]
        public void Each_kind_is_created_from_its_pivot_item()
        {
            using (Phone phone = new Phone())
            {
                phone.Run("start", "tap create", "type txtText hola");
                AssertCreated(phone, "hola", "TEXT");
                phone.Run("select pivot 1", "type txtNumSms 555", "type txtCuerpoSms hola");
                AssertCreated(phone, "smsto:555:hola", "SMS");
                phone.Run("select pivot 2", "type txtNumTel 555");
                AssertCreated(phone, "tel:555", "TEL");
                // The coordinates are typed with a decimal comma, and the geo payload writes them
                // with a decimal point.
                phone.Run("select pivot 3", "type txtLat 40,5", "type txtLon -3,7");
                AssertCreated(phone, "geo:40.5,-3.7", "GEO");
                phone.Run("select pivot 4", "type txtEmail ana@example.org");
                AssertCreated(phone, "mailto:ana@example.org", "EMAIL_ADDRESS");
                phone.Run("select pivot 5", "type txtTituloEvento Fiesta", "type txtLugarEvento Casa",
                    "set datePickerEventoIni 2026-12-24", "set timePickerEventoIni 18:30", "set datePickerEventoFin 2026-12-25", "set timePickerEventoFin 01:00");
                // A start of 18:30 and an end of 01:00 local time, with Madrid one hour ahead of
                // UTC, become 173000Z and 000000Z. Running inside InMadrid keeps the check from
                // depending on the machine's own zone.
                InMadrid(() => AssertCreated(phone, "BEGIN:VEVENT\nSUMMARY:Fiesta\nDTSTART:20261224T173000Z\nDTEND:20261225T000000Z\nLOCATION:Casa\nDESCRIPTION:\nEND:VEVENT", "CALENDAR"));
                // Ticking all-day hides the start time picker. The next payload uses VALUE=DATE
                // with only the day, which needs no zone, so that check runs outside InMadrid.
                Assert.DoesNotContain("timePickerEventoIni", phone.Run("tap cbTodoElDiaEvento", "screen"));
                AssertCreated(phone, "BEGIN:VEVENT\nSUMMARY:Fiesta\nDTSTART;VALUE=DATE:20261224\nDTEND;VALUE=DATE:20261225\nLOCATION:Casa\nDESCRIPTION:\nEND:VEVENT", "CALENDAR");
                phone.Run("select pivot 6", "type txtContactNombre Ana", "type txtContactTelf 555");
                AssertCreated(phone, "BEGIN:VCARD\nN:Ana\nORG:\nTEL:555\nURL:\nEMAIL:\nADR:\nNOTE:\nEND:VCARD", "ADDRESSBOOK");
                // The toggle changes the contact format from vCard to MECard. The same name and
                // phone then give a single-line payload in which empty fields stay as empty keys.
                Assert.Contains("toggleSwitchContact: MECard (on)", phone.Run("tap toggleSwitchContact", "screen"));
                AssertCreated(phone, "MECARD:N:Ana;ORG:;TEL:555;URL:;EMAIL:;ADR:;NOTE:;;", "ADDRESSBOOK");
            }
        }

        [Fact]
        public void Empty_fields_and_bad_coordinates_give_their_message_and_enter_only_moves_focus()
        {
            using (Phone phone = new Phone())
            {
                // The phone starts straight on the create page. Generating with the text field
                // empty gives the write-something error.
                phone.Run("start /PivotCrear.xaml");
                Assert.Contains("message: Error: Write something first\n", phone.Run("tap btnGenerarGenerico"));
                // Enter in the longitude field only moves focus to the generate button, and
                // nothing navigates. The following tap generates, and the non-numeric longitude
                // gives the coordinates error.
                string screen = phone.Run("select pivot 3", "type txtLat 40", "type txtLon abc", "key txtLon Enter", "screen");
                Assert.Contains("focus: btnGenerarGenerico", screen);
                Assert.DoesNotContain("navigated", screen);
                Assert.Contains("message: Error: Write the coordinates as numbers\n", phone.Run("tap btnGenerarGenerico"));
                Assert.Contains("page: /PivotCrear.xaml\n", phone.Run("screen"));
            }
        }

        [Fact]
        public void Save_keeps_the_code_in_the_history_and_its_picture_in_the_library()
        {
            using (Phone phone = new Phone())
            {
                // Save on the result page writes the code to the recent history and a JPEG to the
                // pictures folder under Home.
                string saved = phone.Run("start /PivotCrear.xaml", "type txtText guardame", "tap btnGenerarGenerico", "tap save");
                Assert.Contains("message: Ok: The image was saved in your pictures\n", saved);
                Assert.Equal("guardame", new settingsClass().QRrecientes[0].TextoFull);
                string picture = Directory.GetFiles(Path.Combine(phone.Home, "pictures")).Single();
                Assert.EndsWith(".jpg", picture);
                Assert.Equal("guardame", Phone.Decode(File.OpenRead(picture)));
                phone.Run("back", "type txtText otra", "tap btnGenerarGenerico", "tap save");
                // A second save adds a second qrcode_*.jpg instead of replacing the first, so each
                // saved picture gets its own name.
                Assert.Equal(2, Directory.GetFiles(Path.Combine(phone.Home, "pictures"), "qrcode_*.jpg").Length);
            }
        }

        [Fact]
        public void Pin_makes_a_tile_of_the_code_and_deletes_tile_pictures_no_tile_uses()
        {
            using (Phone phone = new Phone())
            {
                // Tile pictures are kept in the isolated store's Shared/ShellContent/qr folder.
                // old.png is put there first as a picture that no tile uses.
                string folder = Path.Combine(phone.Home, "isostore", "Shared", "ShellContent", "qr");
                Directory.CreateDirectory(folder);
                File.WriteAllText(Path.Combine(folder, "old.png"), "");
                phone.Run("start /PivotCrear.xaml", "type txtText pin me", "tap btnGenerarGenerico");
                // Pinning removes old.png and leaves one PNG, whose name serves as both the tile's
                // navigation id and its background image. The tile's back shows the app name and
                // the code's text, and the pin button leaves the app bar.
                string pinned = phone.Run("tap pin", "screen");
                string png = Path.GetFileName(Directory.GetFiles(folder).Single());
                Assert.Contains("tile: /MainPage.xaml?id=" + png + " BackgroundImage=isostore:/Shared/ShellContent/qr/" + png, pinned);
                Assert.Contains("BackTitle=QRCodeOffline BackContent=pin me\n", pinned);
                Assert.DoesNotContain("button: pin", pinned);
                Assert.True(File.Exists(Path.Combine(phone.Home, "isostore", png.Replace(".png", ".jpg"))));
                Assert.Equal("pin me", Phone.Decode(File.OpenRead(Path.Combine(folder, png))));
                phone.Run("start /PivotCrear.xaml", "type txtText second", "tap btnGenerarGenerico", "tap pin");
                Assert.Equal(2, Directory.GetFiles(folder).Length);
                // While the first tile is still pinned, both pictures stay. After it is unpinned,
                // the next pin deletes its picture, so the count is still two.
                phone.Run("unpin /MainPage.xaml?id=" + png, "start /PivotCrear.xaml", "type txtText third", "tap btnGenerarGenerico", "tap pin");
                Assert.Equal(2, Directory.GetFiles(folder).Length);
                Assert.False(File.Exists(Path.Combine(folder, png)));
            }
        }
    }
}
