/*
 * Runs the app's main scanning page. On arrival it either decodes a picture handed over through a
 * FileId query key, or starts the camera. A 100 ms DispatcherTimer then copies each preview
 * frame's luminance into a PhotoCameraLuminanceSource and passes it to qrUtils.DecodeQRfromStream.
 * On a successful decode it saves the history entry that decoding left in app.lastQR, sizes
 * borderQR over the code, stops the camera, sets app.lastResult and moves to QRleidoPage.
 * arrancarCamara and pararCamara bracket each visit, both guarded by whether _photoCamera is null.
 * The constructor also builds the localized application bar from the strings resource.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Threading;
using Microsoft.Devices;
using com.google.zxing.common;
using com.google.zxing;
using System.Windows.Threading;
using com.google.zxing.qrcode;
using System.Windows.Navigation;
using Microsoft.Xna.Framework.Media;
using taltavo;
using com.google.zxing.client.result;
using QRCodeOffline;


namespace QRCodeOffline
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// Shared App instance. This page reads and writes reader, lastQR, lastResult and two flags
        /// on it, so the page it navigates to finds the decoded data there.
        /// </summary>
        private App app = Application.Current as App;
        private System.Resources.ResourceManager resourceManager;

        private readonly DispatcherTimer _timer;
        /// <summary>
        /// Built in OnPhotoCameraInitialized at the preview resolution and refilled on every tick.
        /// It stays null until the camera reports initialization, and configurarRectanguloQR also
        /// reads its size for scaling.
        /// </summary>
        private PhotoCameraLuminanceSource _luminance;
        private PhotoCamera _photoCamera;

        private ApplicationBarIconButton appButtonOpen;
        private ApplicationBarIconButton appButtonCreate;
        private ApplicationBarIconButton appButtonAbout;
        private ApplicationBarIconButton appButtonHistory;

        private ApplicationBarMenuItem menuItemFeedBack;
        private ApplicationBarMenuItem menuItemPuntuar;

        private taltavo.settingsClass config;

        /// <summary>
        /// Tick counter for ScanPreviewBuffer. It is reset when it reaches 5, so a focus is
        /// requested every fifth tick.
        /// </summary>
        private int cont5 = 0;

        /// <summary>
        /// The focus delegate is kept in a field so that pararCamara can unsubscribe the same
        /// instance from CameraButtons.ShutterKeyHalfPressed.
        /// </summary>
        private EventHandler fieldCaptureFocus;

        // Constructor
        public MainPage()
        {
            InitializeComponent();
            config = new settingsClass();
            
            // Each page construction installs a new reader on App, and both decode paths use it.
            app.reader = new QRCodeReader();

            // Timer that periodically scans the camera preview buffer
            _timer = new DispatcherTimer();
            _timer.Interval = TimeSpan.FromMilliseconds(100);
             
            _timer.Tick += (o, arg) => ScanPreviewBuffer();

            configurarOrientacion(this.Orientation);

            // Must run before crearBotonesNavigationBar, because the buttons read their texts from
            // resourceManager. Those buttons must exist before configurarNavigationBar adds them
            // to the bar.
            cambiarIdioma(null);

            crearBotonesNavigationBar();

            configurarNavigationBar(tipoWin.camara);
            
        }

        //Cambia el idioma
        public void cambiarIdioma(string langCode)
        {
            //si se especifica lenguaje
            if (langCode != null && langCode.Length > 2)
            {
                // Only codes longer than two characters change the cultures, so "es-ES" switches
                // and "es" or null keep the current ones. Both the UI culture and the formatting
                // culture are set.
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(langCode);
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(langCode);
            }

            // GetString later looks strings up under this base name for the thread's current UI
            // culture.
            resourceManager = new System.Resources.ResourceManager("QRCodeOffline.strings", System.Reflection.Assembly.GetExecutingAssembly());
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            if (NavigationContext != null)
            {
                IDictionary<string, string> uris = NavigationContext.QueryString;

                //si nos llega un FileId es porque estamos procesando un acceso directo del sistema para 
                //obtener un QR de una imagen y no estamos procesando una QR previamente
                if (uris.ContainsKey("FileId") && !app.procesadoBotonDerechoShare)
                {
                    // The flag is set before decoding, so coming back to this page with the same
                    // query string does not decode the picture again. Nothing here clears it.
                    app.procesadoBotonDerechoShare = true;

                    MediaLibrary library = new MediaLibrary();
                    Picture picture = library.GetPictureFromToken(uris["FileId"]);
                    System.IO.Stream imagen = picture.GetImage();
                    
                    // Stream branch: no luminance source is passed. As a side effect the call sets
                    // app.lastQR to the history entry, or to null on failure.
                    comboResult ret = qrUtils.DecodeQRfromStream(app.reader, imagen, null, false);
                    imagen.Dispose();
                    library.Dispose();

                    if (ret != null)
                    {
                        app.lastResult = ret;
                        // app.lastQR was just filled by DecodeQRfromStream, so the history
                        // receives this picture's entry. On this path the camera is never started.
                        config.GuardarEnHistorico(app.lastQR);
                        this.NavigationService.Navigate(new Uri("/QRleidoPage.xaml", UriKind.Relative));
                    }
                    else
                    {
                        app.lastResult = null;
                        MessageBox.Show(resourceManager.GetString("error_decodificar_qr"), "error", MessageBoxButton.OK);
                        // If the picture yields no code, the page falls back to live scanning.
                        arrancarCamara();
                    }
                }
                else arrancarCamara();
            }
            else arrancarCamara();

            base.OnNavigatedTo(e);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            // Runs on every departure, including the move to QRleidoPage after a successful scan.
            pararCamara();
            base.OnNavigatedFrom(e);
        }

        private void arrancarCamara()
        {
            try
            {
                // A camera that already exists is left running, so repeated navigations do not
                // create a second one.
                if (_photoCamera == null)
                {
                    // Use the rear facing camera
                    _photoCamera = new PhotoCamera();
                    _photoCamera.Initialized += OnPhotoCameraInitialized;
                    _previewVideo.SetSource(_photoCamera);


                    //camera focus events

                    fieldCaptureFocus = (o, arg) => _photoCamera.Focus();

                    // focus when key is half-pressed
                    CameraButtons.ShutterKeyHalfPressed += fieldCaptureFocus;


                    // The timer starts before Initialized fires. Ticks that come before _luminance
                    // exists throw, and ScanPreviewBuffer's catch absorbs them.
                    _timer.Start();
                    
                }
            }
            catch (Exception ex)
            {
                // Errors are shown through BeginInvoke, so the message box appears after this call
                // returns.
                this.Dispatcher.BeginInvoke(() => MessageBox.Show(ex.Message));
            }
        }

        private void pararCamara()
        {
            try
            {
                if (_photoCamera != null)
                {
                    _timer.Stop();
                    _photoCamera.Initialized -= OnPhotoCameraInitialized;
                    _photoCamera.Dispose();
                    // Clearing the field lets arrancarCamara create a fresh camera next time and
                    // makes further pararCamara calls do nothing.
                    _photoCamera = null;

                    // Deregister handlers.
                    CameraButtons.ShutterKeyHalfPressed -= fieldCaptureFocus;
                }
            }
            catch (Exception ex)
            {
                this.Dispatcher.BeginInvoke(() => MessageBox.Show(ex.Message));
            }
        }

        private void OnPhotoCameraInitialized(object sender, CameraOperationCompletedEventArgs e)
        {
            // The work is marshalled to the UI thread. The null check covers a page that left, and
            // had pararCamara dispose the camera, before this queued code runs.
            this.Dispatcher.BeginInvoke(() =>
            {
                if (_photoCamera != null)
                {
                    var width = Convert.ToInt32(_photoCamera.PreviewResolution.Width);
                    var height = Convert.ToInt32(_photoCamera.PreviewResolution.Height);

                    // The buffer is sized to the preview resolution; ScanPreviewBuffer fills it
                    // and configurarRectanguloQR scales by it.
                    _luminance = new PhotoCameraLuminanceSource(width, height);

                    // Correct the rotationvalue for videoBrush so it show always landscape in the viewfinder.
                    _previewTransform.Rotation = (int)_photoCamera.Orientation;

                    // It's time to Go!
                    _timer.Start();
                }
                // The animation starts even if the camera was already released.
                rayo_animation.Begin();
            });
        }

        private void ScanPreviewBuffer()
        {

            try
            {

                cont5++;

                // At 100 ms per tick, focusing every fifth tick asks for a focus about every 500
                // ms.
                if(cont5>=5){
                    cont5 = 0;
                    _photoCamera.Focus();                
                }

                // Copies the preview's Y plane into the luminance buffer. A null camera or buffer
                // throws here, and the catch below handles it.
                _photoCamera.GetPreviewBufferY(_luminance.PreviewBufferY);

                comboResult ret = qrUtils.DecodeQRfromStream(app.reader, null, _luminance, true);
                // A null result means no code was found in this frame, so the next tick tries
                // again.
                if (ret == null) return;
                config.GuardarEnHistorico(app.lastQR);
                configurarRectanguloQR(borderQR, ret.ResultadoNoParseado);
                this.Dispatcher.BeginInvoke(() =>
                {
                    borderQR.Visibility = Visibility.Visible;
                    // Stops the timer and releases the camera, so no further frames are scanned
                    // once navigation starts.
                    pararCamara();
                    app.lastResult = ret;
                    this.NavigationService.Navigate(new Uri("/QRleidoPage.xaml", UriKind.Relative));
                });                
            }
            catch (Exception)
            {
                // Any failure, whether in focus, buffer copy or decode, hides the outline.
                borderQR.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Maps the first three result points from preview-buffer coordinates onto the canvas with
        /// the axes swapped: buffer Y becomes screen X and buffer X becomes screen Y. Results must
        /// carry at least three points.
        /// </summary>
        private void configurarRectanguloQR(Border rec, com.google.zxing.Result result)
        {
            // ok is the larger vertical span between consecutive points and ov the larger
            // horizontal span, both in buffer pixels.
            int ok = Math.Max(Math.Abs((int)(result.ResultPoints[1].Y - result.ResultPoints[0].Y)),
                                    Math.Abs((int)(result.ResultPoints[2].Y - result.ResultPoints[1].Y)));
            int ov = Math.Max(Math.Abs((int)(result.ResultPoints[2].X - result.ResultPoints[1].X)),
                                    Math.Abs((int)(result.ResultPoints[1].X - result.ResultPoints[0].X)));

            // Buffer width is scaled to canvas height and buffer height to canvas width. For
            // example, a 480x800 canvas over a 640x480 buffer gives rv = 800/640 = 1.25 and ra =
            // 480/480 = 1.
            double rv = _previewCanvas.ActualHeight / _luminance.Width;
            double ra = _previewCanvas.ActualWidth / _luminance.Height;

            rec.Width = ok * ra;
            rec.Height = ov * rv;

            double maxY = Math.Max(Math.Max(result.ResultPoints[0].Y, result.ResultPoints[1].Y), result.ResultPoints[2].Y);
            double minX = Math.Min(Math.Min(result.ResultPoints[0].X, result.ResultPoints[1].X), result.ResultPoints[2].X);

            // Left is measured from the right edge using the largest Y, and top from the smallest
            // X. Continuing the example, maxY 300 and minX 200 give left 480-300 = 180 and top
            // 200*1.25 = 250.
            rec.Margin = new Thickness((int)(_previewCanvas.ActualWidth - (maxY * ra)), (int)(minX * rv), 0, 0);
        }

        private void appButtonCreate_Click(object sender, EventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/PivotCrear.xaml", UriKind.Relative));
        }

        private void appButtonAbout_Click(object sender, EventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/taltavo/PivotPageAboutMoreApps.xaml", UriKind.Relative));
        }

        private void appButtonHistory_Click(object sender, EventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/HistoricoPage.xaml", UriKind.Relative));
        }


        private void PhoneApplicationPage_OrientationChanged(object sender, OrientationChangedEventArgs e)
        {
            configurarOrientacion(e.Orientation);
            
        }

        private void configurarOrientacion(PageOrientation o)
        {
            
                // Each of the four exact orientations selects the visual state with the same name.
                // Any other PageOrientation value leaves the state unchanged.
                if (o == PageOrientation.LandscapeLeft) VisualStateManager.GoToState(this, "LandscapeLeft", true);
                else if (o == PageOrientation.LandscapeRight) VisualStateManager.GoToState(this, "LandscapeRight", true);
                else if (o == PageOrientation.PortraitUp) VisualStateManager.GoToState(this, "PortraitUp", true);
                else if (o == PageOrientation.PortraitDown) VisualStateManager.GoToState(this, "PortraitDown", true);
        }

        private void PhoneApplicationPage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Creates the buttons and menu items once, with texts from resourceManager. They are not
        /// attached to the bar here.
        /// </summary>
        private void crearBotonesNavigationBar()
        {
            appButtonOpen = new ApplicationBarIconButton(new Uri("/icons/appbar.folder.rest.png", UriKind.Relative));
            appButtonOpen.Text = resourceManager.GetString("abrir");
            appButtonOpen.Click += new EventHandler(appButtonOpen_Click);

            appButtonCreate = new ApplicationBarIconButton(new Uri("/icons/appbar.add.rest.png", UriKind.Relative));
            appButtonCreate.Text = resourceManager.GetString("crear");
            appButtonCreate.Click += new EventHandler(appButtonCreate_Click);

            appButtonAbout = new ApplicationBarIconButton(new Uri("/icons/appbar.questionmark.rest.png", UriKind.Relative));
            appButtonAbout.Text = resourceManager.GetString("info");
            appButtonAbout.Click += new EventHandler(appButtonAbout_Click);

            appButtonHistory = new ApplicationBarIconButton(new Uri("/icons/lista.png", UriKind.Relative));
            appButtonHistory.Text = resourceManager.GetString("reciente");
            appButtonHistory.Click += new EventHandler(appButtonHistory_Click);

            menuItemPuntuar = new ApplicationBarMenuItem(resourceManager.GetString("puntuar_app"));
            menuItemPuntuar.Click += new EventHandler(menuItemPuntuar_Click);

            menuItemFeedBack = new ApplicationBarMenuItem(resourceManager.GetString("enviar_feedback"));
            menuItemFeedBack.Click += new EventHandler(menuItemFeedBack_Click);
        }

        void menuItemFeedBack_Click(object sender, EventArgs e)
        {
            Microsoft.Phone.Tasks.EmailComposeTask mail = new Microsoft.Phone.Tasks.EmailComposeTask();
            System.Reflection.AssemblyName assemblyName = new System.Reflection.AssemblyName(System.Reflection.Assembly.GetExecutingAssembly().FullName);
            // The subject is built from the assembly's name and its major and minor version,
            // giving for example "[Feedback] QRCodeOffline (v.1.2)".
            mail.Subject = "[Feedback] " + assemblyName.Name + " (v." + assemblyName.Version.Major + "." + assemblyName.Version.Minor + ")";
            mail.To = "feedback@qrapp.example";
            mail.Show();
        }

        void menuItemPuntuar_Click(object sender, EventArgs e)
        {
            Microsoft.Phone.Tasks.MarketplaceReviewTask mplace = new Microsoft.Phone.Tasks.MarketplaceReviewTask();
            mplace.Show();
        }

        private void configurarNavigationBar(tipoWin tipo)
        {
            switch (tipo)
            {
                case tipoWin.camara:
                    // Clearing before adding means repeated calls do not duplicate entries. The
                    // buttons appear in the order create, open, about, history.
                    this.ApplicationBar.Buttons.Clear();
                    this.ApplicationBar.Buttons.Add(appButtonCreate);
                    this.ApplicationBar.Buttons.Add(appButtonOpen);
                    this.ApplicationBar.Buttons.Add(appButtonAbout);
                    this.ApplicationBar.Buttons.Add(appButtonHistory);
                    this.ApplicationBar.IsVisible = true;

                    this.ApplicationBar.MenuItems.Clear();

                    this.ApplicationBar.MenuItems.Add(menuItemFeedBack);
                    this.ApplicationBar.MenuItems.Add(menuItemPuntuar);



                    break;
                // Any other tipoWin value leaves the bar as it is.
                default: break;
            }
        }

        private void appButtonOpen_Click(object sender, EventArgs e)
        {
            try
            {
                // The shared flag is set before navigating, and nothing on this page clears it.
                app.abriendoGaleriaQ = true;                
                this.NavigationService.Navigate(new Uri("/QRleidoPage.xaml", UriKind.Relative));
            }
            catch (System.InvalidOperationException)
            {
                // Only InvalidOperationException from navigation is caught here.
                MessageBox.Show("An error occurred.");
            }
        }

    }


   
}
