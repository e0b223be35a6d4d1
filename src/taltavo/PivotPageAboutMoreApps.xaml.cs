/*
 * About page with two pivot items. One shows the localized app name, its major.minor version and a
 * credits line; the other lists further apps downloaded through apiObtenerApps. The constructor
 * localizes the page, subscribes both result handlers and then starts the asynchronous download.
 * The list handler fills listBoxApps with appControlItem wrappers, and both handlers hide the top
 * progress bar. Tapping an app opens its store page through MarketplaceDetailTask, using the link
 * that the item reports.
 */
#region

using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Windows;
using Microsoft.Phone.Tasks;
using Microsoft.Phone.Controls;
using System.Threading;
using System.Globalization;
using System.Resources;
using System.Reflection;


#endregion

namespace taltavo {
    public partial class PivotPageAboutMoreApps : PhoneApplicationPage {
        private apiObtenerApps mApi;


        public PivotPageAboutMoreApps() {
            InitializeComponent();

            cambiarIdioma(null);

            // Both handlers are attached before obtenerMasApps starts the request, so they are in
            // place when the asynchronous completion raises either event.
            mApi = new apiObtenerApps();
            mApi.obtenerAppsFinEvent += obtenerApps_Handler;
            mApi.obtenerAppsMensajeDeErrorEvent += obtenerAppsMensajeDeError_Handler;

            mApi.obtenerMasApps();
        }

        ResourceManager resourceManager;

        public void cambiarIdioma(string langCode) {

            // Same rule as in HistoricoPage: only a code longer than two characters, such as
            // "en-US", changes the thread cultures.
            if (langCode != null && langCode.Length > 2) {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(langCode);
                Thread.CurrentThread.CurrentCulture = new CultureInfo(langCode);
            }

            resourceManager = new ResourceManager("QRCodeOffline.strings", Assembly.GetExecutingAssembly());

            PivotItemAbout.Header = resourceManager.GetString("info");
            PivotItemMoreApps.Header = resourceManager.GetString("mas_apps");


            AssemblyName assemblyName = new AssemblyName(Assembly.GetExecutingAssembly().FullName);

            lblNombreYVersion.Text = resourceManager.GetString("titulo_app") + " v." + assemblyName.Version.Major.ToString() + "." + assemblyName.Version.Minor.ToString();

            lblDesarrolladaPor.Text = resourceManager.GetString("desarrollada_por_taltavo");

        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e) {
        }

        protected override void OnNavigatedTo(NavigationEventArgs e) {
        }


        /// <summary>
        /// The downloaded list arrives as the sender, and a null sender is treated as failure.
        /// Existing items are cleared first so that a repeated load does not duplicate entries.
        /// </summary>
        private void obtenerApps_Handler(object sender, EventArgs e) {
            // si ha habido un error sender == null
            if (sender == null) {
                MessageBox.Show(resourceManager.GetString("error_lista_apps"), "Error", MessageBoxButton.OK);
            } else {
                //limpiamos los items
                listBoxApps.Items.Clear();
                //vamos añadiendo cada app
                foreach (appClass o in (sender as List<appClass>)) {
                    listBoxApps.Items.Add(new appControlItem(o));
                }
                listBoxApps.Visibility = Visibility.Visible;
            }

            // ocultamos la progressBarTop
            mostrarOcultarProgressBarTop(false);
        }

        /// <summary>
        /// A null sender gets a fixed connection message. Otherwise the sender is shown as text,
        /// and any exception thrown while showing it is swallowed.
        /// </summary>
        private void obtenerAppsMensajeDeError_Handler(object sender, EventArgs e) {
            // ocultamos la progressBarTop            
            mostrarOcultarProgressBarTop(false);

            if (sender == null) {
                MessageBox.Show("Apps can't be loaded", "Connection Problem", MessageBoxButton.OK);
            } else {
                try {
                    MessageBox.Show(sender as string);
                } catch {
                }
            }

        }

        private void listBoxApps_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (listBoxApps.SelectedIndex != -1) {
                // obtenemos el link a la tienda
                string link = string.Empty;
                // getLink supplies the store content identifier. If the selected item is not an
                // appControlItem or the task fails, the catch shows the link, which is still empty
                // when getLink was never reached.
                try {
                    link = (listBoxApps.SelectedItem as appControlItem).getLink();

                    // abrimos la app seleccionada en la tienda
                    MarketplaceDetailTask marketplaceDetailTask = new MarketplaceDetailTask();
                    marketplaceDetailTask.ContentIdentifier = link;
                    marketplaceDetailTask.ContentType = MarketplaceContentType.Applications;
                    marketplaceDetailTask.Show();
                } catch {
                    MessageBox.Show(string.Format("App can't be opened: {0}", link));
                }
            }
        }

        /// <summary>
        /// IsIndeterminate is toggled together with visibility, so the animation only runs while
        /// the bar is visible.
        /// </summary>
        private void mostrarOcultarProgressBarTop(bool mostrarQ) {
            if (mostrarQ) {
                progressBarTop.IsIndeterminate = true;
                progressBarTop.Visibility = Visibility.Visible;
            } else {
                progressBarTop.Visibility = Visibility.Collapsed;
                progressBarTop.IsIndeterminate = false;
            }
        }

        /// <summary>
        /// Opens the developer's website in the phone browser.
        /// </summary>
        private void btnTaltavo_Click(object sender, RoutedEventArgs e) {
            WebBrowserTask openURL = new WebBrowserTask();
            openURL.Uri = new Uri("http://www.appmaker.example");
            openURL.Show();
        }
    }
}
