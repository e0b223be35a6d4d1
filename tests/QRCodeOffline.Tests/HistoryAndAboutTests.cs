/*
 * Checks the recent-codes page, the about and more-apps pivot, and the feedback and rate menu
 * items through the Phone host. The history is built by opening gallery photos, then checked both
 * on screen and in the stored settings, with each remove or clear going through a confirmation
 * that is answered cancel or ok. The more-apps tests send web requests through a proxy on a free
 * loopback port. That port is served by a local MoreAppsServer or by nothing, and the tests wait
 * with Until because the list loads in the background.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using taltavo;
using Xunit;

namespace QRCodeOffline.Tests
{
    public class HistoryAndAboutTests
    {
        [Fact]
        public void History_lists_opens_removes_and_clears_codes_across_runs()
        {
            using (Phone phone = new Phone())
            {
                // Each opened photo goes into the history. After a restart the one opened last,
                // the text code, is at index 0 and the phone number is at index 1.
                phone.Run("start", "photo " + phone.Picture("a.png", "tel:555"), "tap open", "back",
                    "photo " + phone.Picture("b.png", "hola"), "tap open");
                string screen = phone.Run("start", "tap recent", "screen");
                Assert.Contains("[0] hola | Text | ", screen);
                Assert.Contains("[1] 555 | Tel | ", screen);
                Assert.Contains("seconds ago\n", screen);
                // Selecting an entry opens the read-result page with the actions of its kind, here
                // the phone grid for the Tel entry.
                screen = phone.Run("select listBoxRecent 1", "screen");
                Assert.Contains("gridEsTel: Grid", screen);
                Assert.Contains("navigated: /QRleidoPage.xaml\n", phone.Run("back", "select listBoxRecent 1"));
                // The answer is given before the action that shows the dialog. Cancel keeps both
                // entries, and the warning names the code's text.
                Assert.Contains("message: warning: Remove hola?\n", phone.Run("back", "answer cancel", "menu listBoxRecent 0 remove"));
                Assert.Equal(2, new settingsClass().QRrecientes.Count);
                phone.Run("answer ok", "menu listBoxRecent 0 remove");
                // KeptSettings shows that the removal reached the stored settings, not only the
                // running app.
                Assert.Equal("tel:555", Assert.Single(phone.KeptSettings().QRrecientes).TextoFull);
                Assert.DoesNotContain("hola", phone.Run("start", "tap recent", "screen"));
                Assert.Contains("[0] 555 | Tel", phone.Run("answer cancel", "tap clear list", "screen"));
                // Clearing with ok empties the list, shows the no-recent label and disables the
                // clear button.
                screen = phone.Run("answer ok", "tap clear list", "screen");
                Assert.Contains("message: warning: Remove all the recent codes?\n", screen);
                Assert.Contains("lblNoRecent: There are no recent codes yet\n", screen);
                Assert.Contains("button: clear list (disabled)\n", screen);
                Assert.Empty(phone.KeptSettings().QRrecientes);
            }
        }

        /// <summary>
        /// Port 0 lets the system pick a free loopback port. The listener is stopped once the port
        /// is read, so the server or the proxy address can use it.
        /// </summary>
        private static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        [Fact]
        public void More_apps_lists_the_server_apps_and_opens_one_in_the_store()
        {
            using (Phone phone = new Phone())
            {
                int port = FreePort();
                // All WebRequest traffic goes to this proxy, so the app's request for the app list
                // reaches the local server whatever host it names.
                WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
                using (new MoreAppsServer.Server(port, Path.Combine(System.AppContext.BaseDirectory, "apps.xml")))
                {
                    string about = phone.Run("start", "tap about", "screen");
                    Assert.Contains("lblNombreYVersion: QRCodeOffline v.1.0\n", about);
                    Assert.Contains("lblDesarrolladaPor: Developed by AppMaker\n", about);
                    phone.Run("select pivot 1");
                    string list = phone.Until("listBoxApps: ListBox");
                    Assert.Contains("[1] picture http://example.org/icons/tripmeter.png | Trip Meter | Distance and speed of your walks.\n", list);
                    // Opened directly, the more-apps page shows its progress bar until the list
                    // arrives, and the bar is gone afterwards.
                    Assert.Contains("progressBarTop", phone.Run("start /taltavo/PivotPageAboutMoreApps.xaml", "select pivot 1", "screen"));
                    phone.Until("listBoxApps: ListBox");
                    Assert.DoesNotContain("progressBarTop", phone.Run("screen"));
                    // Selecting an app opens its store detail page by content identifier.
                    Assert.Contains("task: MarketplaceDetailTask ContentIdentifier=8b4e2d10-7c3a-4f95-b6e2-0a1b2c3d4e5f ContentType=Applications\n",
                        phone.Run("select listBoxApps 1"));
                    Assert.Contains("task: WebBrowserTask Uri=http://www.appmaker.example/\n", phone.Run("select pivot 0", "tap btnTaltavo"));
                }
            }
        }

        [Fact]
        public void More_apps_says_so_when_nothing_answers()
        {
            using (Phone phone = new Phone())
            {
                // With nothing listening on the proxy port, the request fails. The page then shows
                // the connection message and hides the progress bar.
                WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + FreePort());
                phone.Run("start /taltavo/PivotPageAboutMoreApps.xaml", "select pivot 1");
                phone.Until("message: Connection Problem: Apps can't be loaded");
                Assert.DoesNotContain("progressBarTop", phone.Run("screen"));
            }
        }

        [Fact]
        public void Feedback_mails_the_app_with_its_version_and_rate_opens_the_store()
        {
            using (Phone phone = new Phone())
            {
                string tasks = phone.Run("start", "tap feedback", "tap rate");
                Assert.Contains("task: EmailComposeTask To=feedback@qrapp.example Subject=[Feedback] QRCodeOffline (v.1.0)\n", tasks);
                Assert.Contains("task: MarketplaceReviewTask\n", tasks);
            }
        }
    }
}
