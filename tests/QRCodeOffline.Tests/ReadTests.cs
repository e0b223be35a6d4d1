/*
 * Exercises the ways a code is read: frames from the camera, the gallery photo chooser, and a
 * photo shared to the app by FileId, and then the actions the result page offers for each kind.
 * Phone.Picture makes the PNGs, blank for null, and the camera or photo command hands them to the
 * host before the action that uses them. Each successful read is stored in the recent history,
 * which the tests check through a fresh settingsClass.
 */
using System.IO;
using taltavo;
using Xunit;

namespace QRCodeOffline.Tests
{
    public class ReadTests
    {
        [Fact]
        public void The_camera_keeps_scanning_until_a_code_shows_then_saves_and_opens_it()
        {
            using (Phone phone = new Phone())
            {
                // Scanning a blank camera frame for 700 ms of timers leaves the phone on the main
                // page. Swapping in a frame with a code lets a later scan succeed.
                phone.Run("camera " + phone.Picture("blank.png", null), "start", "wait 700");
                Assert.Contains("page: /MainPage.xaml\n", phone.Run("screen"));
                phone.Run("camera " + phone.Picture("qr.png", "hola camara"));
                // Until keeps running timers until the scan picks up the new frame and navigates.
                string screen = phone.Until("page: /QRleidoPage.xaml");
                Assert.Contains("lblTipoValor: Text\n", screen);
                Assert.Contains("lblqrInfoValor: hola camara\n", screen);
                Assert.Equal("hola camara", new settingsClass().QRrecientes[0].TextoFull);
                Assert.Contains("borderQR: Border", phone.Run("back", "screen"));
            }
        }

        [Fact]
        public void A_gallery_photo_is_read_saved_and_shown_and_the_chooser_opens_once()
        {
            using (Phone phone = new Phone())
            {
                // photo sets the picture the chooser will return, and tap open launches the
                // chooser and reads it.
                string screen = phone.Run("start", "photo " + phone.Picture("qr.png", "hola galeria"), "tap open", "screen");
                Assert.Contains("task: PhotoChooserTask\n", screen);
                Assert.Contains("lblqrInfoValor: hola galeria\n", screen);
                Assert.Equal("hola galeria", new settingsClass().QRrecientes[0].TextoFull);
                // Opening the same code from the history launches no task, so the chooser opens
                // only for the gallery button.
                Assert.DoesNotContain("task:", phone.Run("back", "tap recent", "select listBoxRecent 0"));
            }
        }

        [Fact]
        public void A_gallery_photo_without_a_code_shows_the_error_and_a_cancelled_chooser_reads_nothing()
        {
            using (Phone phone = new Phone())
            {
                // A photo without a code gives the error message and leaves the ??? placeholder in
                // the info label.
                string screen = phone.Run("start", "photo " + phone.Picture("blank.png", null), "tap open", "screen");
                Assert.Contains("message: error: No QR code could be read\n", screen);
                Assert.Contains("lblqrInfoValor: ???\n", screen);
                // photo cancel makes the chooser return nothing: no message shows, the placeholder
                // stays and nothing is stored.
                screen = phone.Run("back", "photo cancel", "tap open", "screen");
                Assert.DoesNotContain("message:", screen);
                Assert.Contains("lblqrInfoValor: ???\n", screen);
                Assert.Empty(new settingsClass().QRrecientes);
            }
        }

        [Fact]
        public void A_shared_photo_opens_its_code_once_and_one_without_code_starts_the_camera()
        {
            using (Phone phone = new Phone())
            {
                Directory.CreateDirectory(Path.Combine(phone.Home, "pictures"));
                File.Move(phone.Picture("qr.png", "tel:555"), Path.Combine(phone.Home, "pictures", "qr.png"));
                File.Move(phone.Picture("blank.png", null), Path.Combine(phone.Home, "pictures", "blank.png"));
                // FileId names a file in the pictures folder. A code in that file opens the result
                // page straight away and is stored once.
                string screen = phone.Run("start /MainPage.xaml?FileId=qr.png", "screen");
                Assert.Contains("navigated: /QRleidoPage.xaml\n", screen);
                Assert.Contains("lblTipoValor: Tel\n", screen);
                Assert.Single(new settingsClass().QRrecientes);
                // Back from the result page must not open the shared file again.
                Assert.DoesNotContain("QRleidoPage", phone.Run("back"));
                // A shared file without a code shows the error and leaves the phone on the main
                // page with its FileId query, and the history still holds one entry.
                screen = phone.Run("start /MainPage.xaml?FileId=blank.png", "wait 200", "screen");
                Assert.Contains("message: error: No QR code could be read\n", screen);
                Assert.Contains("page: /MainPage.xaml?FileId=blank.png\n", screen);
                Assert.Single(new settingsClass().QRrecientes);
            }
        }

        [Fact]
        public void The_result_page_offers_the_actions_of_each_kind()
        {
            // Each row holds a payload, the grid its kind shows, and then pairs of a button and
            // the task line that tapping it must print.
            string[][] kinds =
            {
                new[] { "smsto:555:hola", "gridEsSMS", "btnEnviarSMS", "task: SmsComposeTask To=555 Body=hola", "btnGuardarTelefonoSMS", "task: SavePhoneNumberTask PhoneNumber=555" },
                new[] { "sms:555123?body=hola", "gridEsSMS", "btnEnviarSMS", "task: SmsComposeTask To=555123 Body=hola" },
                new[] { "tel:555", "gridEsTel", "btnLlamarTel", "task: PhoneCallTask PhoneNumber=555", "btnGuardarTel", "task: SavePhoneNumberTask PhoneNumber=555" },
                new[] { "geo:40.5,-3.7", "gridEsGEO", "btnVerGEO", "task: BingMapsTask Center=40.5, -3.7 ZoomLevel=15", "btnNavegarAGEO", "task: BingMapsDirectionsTask End=Destination (40.5, -3.7) @ 40.5, -3.7" },
                new[] { "mailto:ana@example.org", "gridEsEmail", "btnEnviarEmail", "task: EmailComposeTask To=ana@example.org", "btnGuardarEmail", "task: SaveContactTask PersonalEmail=ana@example.org" },
                new[] { "BEGIN:VCARD\nN:Ana\nORG:Acme\nTEL:555\nTEL:666\nEMAIL:a@b.example\nADR:Calle 1\nURL:http://a.example\nNOTE:hi\nEND:VCARD", "gridEsContacto", "btnGuardarContacto",
                    "task: SaveContactTask FirstName=Ana Company=Acme PersonalEmail=a@b.example HomeAddressStreet=Calle 1 HomePhone=555 WorkPhone=666 Website=http://a.example Notes=hi" },
                new[] { "MECARD:N:Ana;TEL:555;;", "gridEsContacto", "btnGuardarContacto", "task: SaveContactTask FirstName=Ana HomePhone=555" },
                new[] { "http://example.org", "gridEsUri", "btnAbrirWeb", "task: WebBrowserTask Uri=http://example.org/" },
            };
            using (Phone phone = new Phone())
            {
                phone.Run("start");
                foreach (string[] kind in kinds)
                {
                    string screen = phone.Run("photo " + phone.Picture("qr.png", kind[0]), "tap open", "screen");
                    Assert.Contains(kind[1] + ": Grid", screen);
                    Assert.DoesNotContain("gridEsText", screen);
                    // i steps over the button names at even indexes from 2, and i + 1 is the
                    // expected task line. For the tel row, btnLlamarTel must print PhoneCallTask
                    // and btnGuardarTel must print SavePhoneNumberTask.
                    for (int i = 2; i < kind.Length; i += 2) Assert.Contains(kind[i + 1] + "\n", phone.Run("tap " + kind[i]));
                    phone.Run("back");
                }
                // A calendar payload shows the Calendar kind. Its text box, and later the main
                // page's info label, start with the summary, with line breaks printed escaped.
                string text = phone.Run("photo " + phone.Picture("qr.png", "BEGIN:VEVENT\nSUMMARY:Fiesta\nDTSTART:20261224T183000Z\nEND:VEVENT"), "tap open", "tap btnCopiarText", "screen");
                Assert.Contains("lblTipoValor: Calendar\n", text);
                Assert.Contains("txtqrLeido: [Fiesta\\n", text);
                Assert.Contains("lblqrInfoValor: Fiesta\\n", phone.Run("back", "screen"));
                Assert.Contains("navigated: /MainPage.xaml\n", phone.Run("back"));
            }
        }
    }
}
