/*
 * Displays the QR result that the App object holds in lastResult and offers actions that fit its
 * parsed type. If app.abriendoGaleriaQ is set when the page is entered, OnNavigatedTo opens the
 * photo chooser, and the completion handler decodes the chosen image into app.lastResult.
 * Otherwise configurarUIsegunTipoQR hides every action grid and shows the one that matches the
 * parsed type. The copy button switches to an editable text box, and the back key switches back
 * while winActual records the current mode. Most button handlers cast
 * app.lastResult.ResultadoParseado to a specific parsed result type and launch a phone task with
 * it.
 */
using System;
using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using taltavo;
using System.Resources;
using System.Reflection;
using System.Globalization;
using System.Threading;
using Microsoft.Phone.Tasks;

namespace QRCodeOffline
{
    public partial class QRleidoPage : PhoneApplicationPage
    {
        //strings x idioma
        private ResourceManager resourceManager;

        //acceso a App.Current
        App app = Application.Current as App;

        //gestion de configuracion
        private taltavo.settingsClass config;

        // Constructor
        public QRleidoPage()
        {
            InitializeComponent();
            lblTipoValor.Text = "";
            lblqrInfoValor.Text = "";
            this.txtqrLeido.Visibility = System.Windows.Visibility.Collapsed;
            config = new settingsClass();
            // Passing null leaves the thread culture unchanged and only loads the localized texts.
            // This is also where resourceManager is first assigned, and the error message and
            // navegarA read it later.
            cambiarIdioma(null);
        }

        /// <summary>
        /// The gallery flag decides between picking a new image and showing the result already
        /// stored in the App object.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            if (app.abriendoGaleriaQ)
            {
                this.Dispatcher.BeginInvoke(() =>
                {
                    lblTipoValor.Text = "";
                    lblqrInfoValor.Text = "";
                });

                // A new chooser is created on each such visit, and Completed is subscribed on that
                // instance only.
                photoChooserTask = new PhotoChooserTask();
                photoChooserTask.Completed += new EventHandler<PhotoResult>(photoChooserTask_Completed);
                photoChooserTask.Show();
            }
            else
            {
                //UI segun tipo QR
                this.Dispatcher.BeginInvoke(() => { this.configurarUIsegunTipoQR(tipoWinLeido.leyendo); });
            }
            // Clearing the flag means the next arrival here builds the result view instead of
            // opening the chooser again.
            app.abriendoGaleriaQ = false;

        }//OnNavigatedTo

        /// <summary>
        /// Every action grid and the edit box are hidden first, so at most one action grid is
        /// visible afterwards. In copy mode the grids stay hidden.
        /// </summary>
        private void configurarUIsegunTipoQR(tipoWinLeido tipo)
        {
            //ocultar todos los tipos
            this.gridEsText.Visibility = System.Windows.Visibility.Collapsed;
            this.gridEsSMS.Visibility = System.Windows.Visibility.Collapsed;
            this.gridEsTel.Visibility = System.Windows.Visibility.Collapsed;
            this.gridEsGEO.Visibility = System.Windows.Visibility.Collapsed;
            this.gridEsEmail.Visibility = System.Windows.Visibility.Collapsed;
            this.gridEsContacto.Visibility = System.Windows.Visibility.Collapsed;
            this.gridEsUri.Visibility = System.Windows.Visibility.Collapsed;
            this.txtqrLeido.Visibility = System.Windows.Visibility.Collapsed;

            //mostrar el de este qr --> sino mas datos
            if (tipo == tipoWinLeido.leyendo)
            {
                this.lblqrInfoValor.Visibility = System.Windows.Visibility.Visible;

                // With no stored result, both labels show "???" and no action grid appears, so no
                // button can reach the null lastResult.
                if (app.lastResult == null)
                {
                    lblTipoValor.Text = "???";
                    lblqrInfoValor.Text = "???";
                }
                else
                {
                    // The qrClass instance is built only to read TipoTraducido for the type name.
                    // Its empty strings and the current time are never used here.
                    var dummyQR = new qrClass("", "", app.lastResult.ResultadoParseado.Type.ToString(), DateTime.Now);
                    lblTipoValor.Text = dummyQR.TipoTraducido;
                    lblqrInfoValor.Text = app.lastResult.ResultadoParseado.DisplayResult;

                    // Each known type shows its own grid. Any type not tested here, such as a
                    // product result, falls through to the text grid.
                    if (app.lastResult.ResultadoParseado.Type == com.google.zxing.client.result.ParsedResultType.SMS)
                    {
                        this.gridEsSMS.Visibility = System.Windows.Visibility.Visible;
                    }
                    else if (app.lastResult.ResultadoParseado.Type == com.google.zxing.client.result.ParsedResultType.TEL)
                    {
                        this.gridEsTel.Visibility = System.Windows.Visibility.Visible;
                    }
                    else if (app.lastResult.ResultadoParseado.Type == com.google.zxing.client.result.ParsedResultType.GEO)
                    {
                        this.gridEsGEO.Visibility = System.Windows.Visibility.Visible;
                    }
                    else if (app.lastResult.ResultadoParseado.Type == com.google.zxing.client.result.ParsedResultType.EMAIL_ADDRESS)
                    {
                        this.gridEsEmail.Visibility = System.Windows.Visibility.Visible;
                    }
                    else if (app.lastResult.ResultadoParseado.Type == com.google.zxing.client.result.ParsedResultType.ADDRESSBOOK)
                    {
                        this.gridEsContacto.Visibility = System.Windows.Visibility.Visible;
                    }
                    else if (app.lastResult.ResultadoParseado.Type == com.google.zxing.client.result.ParsedResultType.URI)
                    {
                        this.gridEsUri.Visibility = System.Windows.Visibility.Visible;
                    }
                    else //texto: por defecto
                    {
                        this.gridEsText.Visibility = System.Windows.Visibility.Visible;
                    }
                }
            }
            else if (tipo == tipoWinLeido.copiando)
            {
                // The box is filled from the label, so it copies whatever the label shows,
                // including the "???" placeholder.
                this.txtqrLeido.Text = this.lblqrInfoValor.Text;
                this.lblqrInfoValor.Visibility = System.Windows.Visibility.Collapsed;
                this.txtqrLeido.Visibility = System.Windows.Visibility.Visible;
            }
            // PhoneApplicationPage_BackKeyPress reads winActual to decide whether back leaves the
            // page or only exits copy mode.
            winActual = tipo;
        }//configurarUIsegunTipoQR

        #region UI idioma_manual
        /// <summary>
        /// Only a code longer than two characters, such as "es-ES", changes both thread cultures.
        /// Null or a two-letter code like "en" keeps the current culture. The resource lookups
        /// below then resolve against the current UI culture.
        /// </summary>
        public void cambiarIdioma(string langCode)
        {
            if (langCode != null && langCode.Length > 2) //en
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(langCode);
                Thread.CurrentThread.CurrentCulture = new CultureInfo(langCode);
            }

            // The manager is recreated on every call, so later GetString calls use the culture
            // that is in force now.
            resourceManager = new ResourceManager("QRCodeOffline.strings", Assembly.GetExecutingAssembly());

            // textos
            ApplicationTitle.Text = resourceManager.GetString("titulo_app").ToUpper();
            PageTitle.Text = resourceManager.GetString("qr_leido");
            lblTipo.Text = resourceManager.GetString("tipo");
            lblInfo.Text = resourceManager.GetString("informacion");
            btnCopiarText.Content = resourceManager.GetString("editar_y_copiar");
            btnEnviarSMS.Content = resourceManager.GetString("enviar_sms");
            btnGuardarTelefonoSMS.Content=resourceManager.GetString("guardar_telefono");
            btnLlamarTel.Content=resourceManager.GetString("llamar");
            btnGuardarTel.Content=resourceManager.GetString("guardar_telefono");
            btnVerGEO.Content=resourceManager.GetString("mapa");
            btnNavegarAGEO.Content=resourceManager.GetString("navegar_a");
            btnEnviarEmail.Content=resourceManager.GetString("enviar_email");
            btnGuardarEmail.Content=resourceManager.GetString("guardar_email");
            btnGuardarContacto.Content=resourceManager.GetString("guardar_contacto");
            btnAbrirWeb.Content = resourceManager.GetString("abrir_web");

        }//cambiarIdioma
        #endregion

        #region webcam
        private PhotoChooserTask photoChooserTask;

        /// <summary>
        /// The work is marshalled to the UI thread. A cancelled chooser changes nothing. After an
        /// OK result, a successful decode first saves app.lastQR to the history and then stores cr
        /// as app.lastResult. A failed decode clears lastResult and shows the localized error.
        /// </summary>
        void photoChooserTask_Completed(object sender, PhotoResult e)
        {
            //update UI
            this.Dispatcher.BeginInvoke(() =>
            {
                if (e.TaskResult == TaskResult.OK)
                {
                    var cr = taltavo.qrUtils.DecodeQRfromStream(app.reader, e.ChosenPhoto, null, false);
                    if (cr != null)
                    {
                        //guardar en el env + env.save
                        config.GuardarEnHistorico(app.lastQR);

                        // guardar en app
                        app.lastResult = cr;
                    }
                    else
                    {
                        // Clearing the result makes the next UI build show the "???" placeholders
                        // instead of the previous code's actions.
                        app.lastResult = null;
                        MessageBox.Show(resourceManager.GetString("error_decodificar_qr"), "error", MessageBoxButton.OK);
                    }
                }
            });
        }
        #endregion

        #region servicios chooser
        /// <summary>
        /// The cast throws if the result is not an email result. The email grid is shown only for
        /// EMAIL_ADDRESS results. Subject and body may be null when the mailto text had no query.
        /// </summary>
        private static void enviarEmail(com.google.zxing.client.result.ParsedResult ret)
        {
            var r = (com.google.zxing.client.result.EmailAddressParsedResult)ret;
            EmailComposeTask emailComposeTask = new EmailComposeTask();

            emailComposeTask.To = r.EmailAddress;
            emailComposeTask.Subject = r.Subject;
            emailComposeTask.Body = r.Body;

            emailComposeTask.Show();

        }//enviarEmail
        /// <summary>
        /// The cast assumes an SMS result. The number becomes the recipient and the body is
        /// prefilled.
        /// </summary>
        private static void enviarSMS(com.google.zxing.client.result.ParsedResult ret)
        {
            var r = (com.google.zxing.client.result.SMSParsedResult)ret;
            SmsComposeTask smsComposeTask = new SmsComposeTask();

            smsComposeTask.Body = r.Body;
            smsComposeTask.To = r.Number;

            smsComposeTask.Show();
        }//enviarSMS
        /// <summary>
        /// Each field is wrapped in its own try block, so an index out of range or a null list
        /// skips only that field. For example, a Names list with one entry fills only FirstName.
        /// </summary>
        private void guardarContacto(com.google.zxing.client.result.ParsedResult ret)
        {
            var r = (com.google.zxing.client.result.AddressBookParsedResult)ret;

            SaveContactTask sct = new SaveContactTask();
            // The completion handler is empty, so whether the contact was saved is ignored.
            sct.Completed += new EventHandler<SaveContactResult>(contactTask_Completed);
            try
            {
                sct.FirstName = r.Names[0];
            }
            catch { }
            try
            {
                sct.LastName = r.Names[1];
            }
            catch { }
            try
            {
                // With three names, LastName becomes "Names[1] Names[2]". If there is no third
                // name the catch leaves LastName as it was.
                sct.LastName = sct.LastName + " " + r.Names[2];
            }
            catch { }
            try
            {
                sct.Company = r.Org;
            }
            catch { }
            try
            {
                sct.PersonalEmail = r.Emails[0];
            }
            catch { }
            try
            {
                sct.WorkEmail = r.Emails[1];
            }
            catch { }
            try
            {
                sct.OtherEmail = r.Emails[2];
            }
            catch { }
            try
            {
                sct.HomeAddressStreet = r.Addresses[0];
            }
            catch { }
            try
            {
                sct.WorkAddressStreet = r.Addresses[1];
            }
            catch { }
            try
            {
                sct.HomePhone = r.PhoneNumbers[0];
            }
            catch { }
            try
            {
                sct.WorkPhone = r.PhoneNumbers[1];
            }
            catch { }

            try
            {
                sct.Website = r.URL;
            }
            catch { }
            try
            {
                sct.Notes = r.Note;
            }
            catch { }

            sct.Show();
        }//guardarContacto
        /// <summary>
        /// The map is centred on the decoded coordinates at zoom level 15 with no search term.
        /// </summary>
        private static void verEnMapa(com.google.zxing.client.result.ParsedResult ret)
        {
            var r = (com.google.zxing.client.result.GeoParsedResult)ret;
            var task = new BingMapsTask();
            task.Center = new System.Device.Location.GeoCoordinate(r.Latitude, r.Longitude);
            task.SearchTerm = "";
            task.ZoomLevel = 15;
            task.Show();
        }//verEnMapa
        /// <summary>
        /// The title stored in the tel result is shown as the caller's display name.
        /// </summary>
        private static void llamar(com.google.zxing.client.result.ParsedResult ret)
        {
            var r = (com.google.zxing.client.result.TelParsedResult)ret;
            PhoneCallTask phoneCallTask = new PhoneCallTask();
            phoneCallTask.PhoneNumber = r.Number;
            phoneCallTask.DisplayName = r.Title;
            phoneCallTask.Show();
        }//llamar
        /// <summary>
        /// This handler exists only to satisfy the Completed subscription in guardarContacto.
        /// </summary>
        void contactTask_Completed(object sender, SaveContactResult e){ }
        #endregion

        #region botones
        /// <summary>
        /// Each button handler dereferences app.lastResult without a null check. This relies on its
        /// grid being shown only when a result of the matching type exists.
        /// </summary>
        private void btnGuardarContacto_Click(object sender, RoutedEventArgs e)
        {
            guardarContacto(app.lastResult.ResultadoParseado);
        }
        private void btnNavegarAGEO_Click(object sender, RoutedEventArgs e)
        {
            navegarA(app.lastResult.ResultadoParseado);
        }
        /// <summary>
        /// The label is the localized "destino" text followed by the coordinates. Convert.ToString
        /// uses the current culture, so in a comma-decimal culture 40.5 appears as "40,5".
        /// </summary>
        private void navegarA(com.google.zxing.client.result.ParsedResult ret)
        {
            var r = (com.google.zxing.client.result.GeoParsedResult)ret;
            var task = new BingMapsDirectionsTask();
            var lables = new Microsoft.Phone.Tasks.LabeledMapLocation(resourceManager.GetString("destino") + " (" + Convert.ToString(r.Latitude) + ", " + Convert.ToString(r.Longitude) + ")",
                new System.Device.Location.GeoCoordinate(r.Latitude, r.Longitude));
            task.End = lables;
            task.Show();
        }//navegarA
        private void btnVerGEO_Click(object sender, RoutedEventArgs e)
        {
            verEnMapa(app.lastResult.ResultadoParseado);
        }
        private void btnLlamarTel_Click(object sender, RoutedEventArgs e)
        {
            llamar(app.lastResult.ResultadoParseado);
        }
        /// <summary>
        /// Only the number is handed to the save task. The title is not passed.
        /// </summary>
        private void btnGuardarTel_Click(object sender, RoutedEventArgs e)
        {
            var r = (com.google.zxing.client.result.TelParsedResult)app.lastResult.ResultadoParseado;
            new Microsoft.Phone.Tasks.SavePhoneNumberTask { PhoneNumber = r.Number }.Show();
        }
        private void btnEnviarSMS_Click(object sender, RoutedEventArgs e)
        {
            enviarSMS(app.lastResult.ResultadoParseado);
        }
        /// <summary>
        /// This only switches the view to copy mode, and the back key returns from it.
        /// </summary>
        private void btnCopiarText_Click(object sender, RoutedEventArgs e)
        {
            configurarUIsegunTipoQR(tipoWinLeido.copiando);
        }
        /// <summary>
        /// The SMS recipient's number is offered for saving without the message body.
        /// </summary>
        private void btnGuardarTelefonoSMS_Click(object sender, RoutedEventArgs e)
        {
            var r = (com.google.zxing.client.result.SMSParsedResult)app.lastResult.ResultadoParseado;
            new Microsoft.Phone.Tasks.SavePhoneNumberTask { PhoneNumber = r.Number }.Show();
        }
        private void btnEnviarEmail_Click(object sender, RoutedEventArgs e)
        {
            enviarEmail(app.lastResult.ResultadoParseado);
        }
        /// <summary>
        /// A new contact is started with only the personal email filled in.
        /// </summary>
        private void btnGuardarEmail_Click(object sender, RoutedEventArgs e)
        {
            var r = (com.google.zxing.client.result.EmailAddressParsedResult)app.lastResult.ResultadoParseado;
            new Microsoft.Phone.Tasks.SaveContactTask { PersonalEmail = r.EmailAddress }.Show();
        }

        /// <summary>
        /// The field defaults to the enum's zero value until configurarUIsegunTipoQR first sets it.
        /// </summary>
        private tipoWinLeido winActual;
        /// <summary>
        /// In copy mode, back restores the read view and cancels the navigation. In any other mode
        /// the page navigates back normally.
        /// </summary>
        private void PhoneApplicationPage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (winActual == tipoWinLeido.copiando)
            {
                //mostrar solo texto
                this.configurarUIsegunTipoQR(tipoWinLeido.leyendo);
                e.Cancel = true;
            }
        }
        /// <summary>
        /// The Uri constructor requires an absolute URI, so a decoded text without a scheme, such
        /// as "example.com", throws here.
        /// </summary>
        private void btnAbrirWeb_Click(object sender, RoutedEventArgs e)
        {
            var r = (com.google.zxing.client.result.URIParsedResult)app.lastResult.ResultadoParseado;
            new Microsoft.Phone.Tasks.WebBrowserTask { Uri = new Uri(r.URI, System.UriKind.Absolute) }.Show();
        }
        #endregion
    }//QRleidoPage
}
