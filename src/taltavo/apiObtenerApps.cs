/*
 * Downloads an XML list of other apps and turns each item element into an appClass. obtenerMasApps
 * builds a request URL with a cache-busting suffix and starts an asynchronous read. The completion
 * handler parses the response and raises obtenerAppsFinEvent with the list as sender. On
 * cancellation or any failure it instead raises obtenerAppsMensajeDeErrorEvent with a null sender.
 */
using System;
using System.Collections.Generic;

using System.Net;

using System.Xml.Linq;

using System.Linq;

using System.Globalization;
using System.Windows;
using System.Threading;

namespace taltavo {
    public class apiObtenerApps {

        /// <summary>
        /// Built once per instance and adds the two-letter code of the current UI language, for
        /// example "es".
        /// </summary>
        string URL_XML_MAS_APPS = "http://ads.appmaker.example/appmaker-apps/?type=wp7" + "&lang=" + CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;

        public event EventHandler obtenerAppsMensajeDeErrorEvent;

        public event EventHandler obtenerAppsFinEvent;

        private List<appClass> listaApps;

        // descarga el XML con la lista de apps
        public void obtenerMasApps()
        {
            WebClient cliente = new WebClient();
            cliente.OpenReadCompleted += new OpenReadCompletedEventHandler(obtenerMasApps_Completed);

            // The thread culture is invariant only while the query string is built, and it is
            // restored before the request is sent.
            CultureInfo temp = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            
            // The current time in ticks, written in hex, makes each request URL different, so a
            // cached response is not reused.
            string queryNoCache = this.URL_XML_MAS_APPS + "&rnd=" + DateTime.Now.Ticks.ToString("x");

            Thread.CurrentThread.CurrentCulture = temp;

            cliente.OpenReadAsync(new Uri(queryNoCache));
        }
        private void obtenerMasApps_Completed(object sender, OpenReadCompletedEventArgs e) {
            if (!e.Cancelled) {
                CultureInfo tempCulture = Thread.CurrentThread.CurrentCulture;
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                try {
                    XDocument xmlApps;
                    // Reading e.Result throws when the request failed, which lands in the catch
                    // and raises the error event.
                    using (System.IO.Stream respuesta = e.Result) xmlApps = XDocument.Load(respuesta);

                    var apps =
                        from unaApp in xmlApps.Descendants("item")
                        select new appClass {
                            // A missing Name, Description, Icon or Link element makes Element
                            // return null and Value throw, so one incomplete item turns the whole
                            // download into the error event.
                            Name = unaApp.Element("Name").Value,
                            Description = unaApp.Element("Description").Value,
                            Icon = unaApp.Element("Icon").Value,
                            Link = unaApp.Element("Link").Value
                        };
                    listaApps = apps.ToList();

                    // The list is passed as the sender with null EventArgs, matching the
                    // List<appClass> cast in PivotPageAboutMoreApps.
                    obtenerAppsFinEvent(listaApps, null);

                } catch (Exception) {
                    obtenerAppsMensajeDeErrorEvent(null, null);
                } finally {
                    Thread.CurrentThread.CurrentCulture = tempCulture;
                }
            } else {
                obtenerAppsMensajeDeErrorEvent(null, null);
            }
        }

    }
}
