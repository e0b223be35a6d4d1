/*
 * Shows the list of recently read QR codes held in settingsClass.QRrecientes. The user can open an
 * entry, remove one through its context menu, or clear them all from the application bar. The
 * constructor loads localized strings first, then builds the bar button, then calls
 * comprobarSiHayRecents, which switches between the list and an empty-state label and enables or
 * disables the clear button. Every change to the list is assigned back to config.QRrecientes and
 * followed by that same call. Opening an entry stores it and its decoded result on the App object
 * before navigating to QRleidoPage.
 */
using System;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using System.Threading;
using System.Globalization;
using System.Resources;
using System.Reflection;
using taltavo;
using System.Windows;
using System.Collections.ObjectModel;

namespace QRCodeOffline {
    public partial class HistoricoPage : PhoneApplicationPage {

        ResourceManager resourceManager;
        settingsClass config;
        ObservableCollection<qrClass> listaQR;
        ApplicationBarIconButton appButtonClear;

        public HistoricoPage() {
            InitializeComponent();

            // Must run before crearBotonesNavigationBar, which reads the button text from the
            // resourceManager set here. Passing null keeps the current thread culture.
            cambiarIdioma(null);

            config = new settingsClass();
            listaQR = config.QRrecientes;

            // The clear button has to exist before comprobarSiHayRecents, which sets its
            // IsEnabled.
            crearBotonesNavigationBar();
            configurarNavigationBar();

            comprobarSiHayRecents();

        }


        private void crearBotonesNavigationBar() {
            // borrar lista
            appButtonClear = new ApplicationBarIconButton(new Uri("/icons/appbar.delete.rest.png", UriKind.Relative));
            appButtonClear.Text = resourceManager.GetString("borrar_lista");
            appButtonClear.Click += new EventHandler(appButtonClear_Click);
        }

        private void configurarNavigationBar() {
            // limpiamos los botones
            this.ApplicationBar.Buttons.Clear();
            // y añadimos los nuevos
            this.ApplicationBar.Buttons.Add(appButtonClear);
            this.ApplicationBar.IsVisible = true;
        }

        private void appButtonClear_Click(object sender, EventArgs e) {

            MessageBoxResult result =
                MessageBox.Show(resourceManager.GetString("confirmar_borrar_lista"),
                resourceManager.GetString("advertencia"),
                MessageBoxButton.OKCancel);

            if (result == MessageBoxResult.OK) {
                listaQR.Clear();
                // Hands the emptied collection back through the QRrecientes setter, just as
                // RemoveClick does after a single removal.
                config.QRrecientes = listaQR;

                comprobarSiHayRecents();
            }

        }

        private void comprobarSiHayRecents(){
            if (listaQR.Count == 0) {
                lblNoRecent.Visibility = Visibility.Visible;
                listBoxRecent.Visibility = Visibility.Collapsed;

                appButtonClear.IsEnabled = false;
            } else {
                // ItemsSource is only bound when there is something to show. After a clear it
                // still points at the same collection, now empty, while the list box is collapsed.
                listBoxRecent.ItemsSource = listaQR;

                lblNoRecent.Visibility = Visibility.Collapsed;
                listBoxRecent.Visibility = Visibility.Visible;

                // Clearing the selection lets the same entry be tapped again, because
                // SelectionChanged fires only when the selection changes.
                listBoxRecent.SelectedIndex = -1;

                appButtonClear.IsEnabled = true;
            }

        }

        public void cambiarIdioma(string langCode) {

            // Only codes longer than two characters switch culture: "es-ES" is applied, while "es"
            // or null leave the thread cultures as they are and only reload the strings.
            if (langCode != null && langCode.Length > 2) {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(langCode);
                Thread.CurrentThread.CurrentCulture = new CultureInfo(langCode);
            }

            resourceManager = new ResourceManager("QRCodeOffline.strings", Assembly.GetExecutingAssembly());

            ApplicationTitle.Text = resourceManager.GetString("titulo_app").ToUpper();
            PageTitle.Text = resourceManager.GetString("reciente");
            lblNoRecent.Text = resourceManager.GetString("no_hay_recientes");

        }

        private void listBoxRecent_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // Setting SelectedIndex to -1 at the end of this handler raises it again, and this
            // check makes that second call do nothing.
            if (listBoxRecent.SelectedIndex != -1)
            {
                // cargamos la QR de la lista
                qrClass qr = listBoxRecent.SelectedItem as qrClass;

                // salvamos la QR seleccionada
                (Application.Current as App).lastQR = qr;

                // calculamos el resultado
                (Application.Current as App).lastResult = qrUtils.DecodeQRfromString(qr.TextoFull);

                // navegamos directamente a QRleidoPage
                NavigationService.Navigate(new Uri("/QRleidoPage.xaml", UriKind.Relative));

                // quitamos la seleccion, para poder abrir la misma QR al volver
                listBoxRecent.SelectedIndex = -1;
            }
        }

        private void RemoveClick(object sender, RoutedEventArgs e) {
            // recibimos la QR en el parámetro CommandParameter
            qrClass qr = ((MenuItem)sender).CommandParameter as qrClass;

            if (qr != null) {
                // calculamos el indice de la qr en la lista
                int indx = listBoxRecent.Items.IndexOf(qr);

                MessageBoxResult result =
                    MessageBox.Show(
                        string.Format(resourceManager.GetString("eliminar_x"), qr.TextoFull),
                        resourceManager.GetString("advertencia"),
                        MessageBoxButton.OKCancel);

                if (result == MessageBoxResult.OK) {
                    listaQR.RemoveAt(indx);
                    config.QRrecientes = listaQR;

                    comprobarSiHayRecents();
                }
            }
        }

        /// <summary>
        /// Localizes the delete entry of the item's context menu each time that menu item is
        /// loaded.
        /// </summary>
        private void ContextMenuEliminar_Loaded(object sender, RoutedEventArgs e) {
            (sender as MenuItem).Header = resourceManager.GetString("eliminar");
        }

    }
}
