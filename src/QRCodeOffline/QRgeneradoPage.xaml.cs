using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using taltavo;
using System;
using System.Device.Location;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Resources;
using System.Windows;
using System.Windows.Media.Imaging;

namespace QRCodeOffline
{
    public partial class QRgeneradoPage : PhoneApplicationPage
    {
        private const string CARPETA_QR_TILES = "/Shared/ShellContent/qr";

        ApplicationBarIconButton appButtonGuardar;
        ApplicationBarIconButton appButtonPin;

        // Objeto para acceder al recursos con las cadenas
        ResourceManager resourceManager;

        public QRgeneradoPage()
        {
            // InitializeComponent must run first because cambiarIdioma writes to ApplicationTitle
            // and PageTitle, which are only set once the XAML is loaded.
            InitializeComponent();

            // crear el objeto para acceder a las strings i18n
            cambiarIdioma(null);

            // The buttons take their labels from resourceManager, so they have to be created after
            // cambiarIdioma has built it.
            crearBotonesNavigationBar();
            // Clearing first leaves exactly these two buttons, since the XAML declares an empty
            // bar.
            this.ApplicationBar.Buttons.Clear();
            this.ApplicationBar.Buttons.Add(appButtonGuardar);
            this.ApplicationBar.Buttons.Add(appButtonPin);
            this.ApplicationBar.IsVisible = true;

            // mostramos la imagen QR
            imageQR.Source = (Application.Current as App).QRimage;
        }

        /// <param name="langCode"> ex: "en-US" or null for default</param>
        public void cambiarIdioma(string langCode)
        {
            // Only a code longer than two characters, such as "en-US", changes the thread
            // cultures; null or a bare "en" keeps the current culture and just reloads the
            // strings.
            if (langCode != null && langCode.Length > 2)
            {
                // cambiamos explícitamente el idioma
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(langCode);
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(langCode);
            }

            // The resource base name must match the embedded strings resource, or every GetString
            // lookup fails to find its text.
            resourceManager = new System.Resources.ResourceManager("QRCodeOffline.strings", System.Reflection.Assembly.GetExecutingAssembly());
            // en el LayoutRoot mandan otros valores
            ApplicationTitle.Text = resourceManager.GetString("titulo_app").ToUpper();
            PageTitle.Text = resourceManager.GetString("tu_qr");
        }

        private void crearBotonesNavigationBar()
        {
            appButtonGuardar = new ApplicationBarIconButton(new Uri("/icons/appbar.save.rest.png", UriKind.Relative));
            // The button labels are read once, when the buttons are built, so a later language
            // change does not relabel them.
            appButtonGuardar.Text = resourceManager.GetString("guardar");
            appButtonGuardar.Click += new EventHandler(appButtonGuardar_Click);

            appButtonPin = new ApplicationBarIconButton(new Uri("/icons/pushpin.png", UriKind.Relative));
            appButtonPin.Text = resourceManager.GetString("pin");
            appButtonPin.Click += new EventHandler(appButtonPin_Click);
        }

        void appButtonGuardar_Click(object sender, EventArgs e)
        {
            // guardamos la QR en el archivo resumen de todos los QR
            settingsClass settings = new settingsClass();
            settings.GuardarEnHistorico((Application.Current as App).lastQR);

            // guardar imagen del elemento
            WriteableBitmap wb = new WriteableBitmap(this.imageQR, null);
            bool bResult = imageUtils.guardarWriteableBitmap("qrcode_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff"), wb);

            if (bResult)
            {
                MessageBox.Show(resourceManager.GetString("imagen_guardada"), "Ok", MessageBoxButton.OK);
            }
            else
            {
                MessageBox.Show(resourceManager.GetString("error_guardando_imagen"), "Error", MessageBoxButton.OK);
            }
        }

        void appButtonPin_Click(object sender, EventArgs e)
        {
            // filename to the picture
            string filename = Guid.NewGuid() + ".jpg";
            
            ////////////
            // guardar la imagen
            settingsClass settings = new settingsClass();
            
            // The picture is stored under a .jpg name, while the tile image written later uses the
            // same GUID with a .png extension.
            bool bResult = settings.GuardarImagen((Application.Current as App).QRimage, filename);
            if (bResult)
            {
                // borrar imagenes viejos
                borrarImagenesTilesViejos();

                // crear el live tile nuevo
                crearTileNuevo(filename, resourceManager.GetString("titulo_app"), (Application.Current as App).lastQR.TituloUnaLinea);

                // la imagen se guardo. para evitar que el usuario cree otro pin en este objeto, borramos el boton
                this.ApplicationBar.Buttons.Remove(appButtonPin);
            }
            else
                MessageBox.Show("Error creating Live Tile", "error", MessageBoxButton.OK);
        }

        /// <summary>
        /// Deletes every tile image in the folder that no pinned tile points to anymore, so images
        /// left by unpinned tiles do not build up.
        /// </summary>
        private void borrarImagenesTilesViejos()
        {
            IsolatedStorageFile isolatedStore = IsolatedStorageFile.GetUserStoreForApplication();
            if (isolatedStore.DirectoryExists(CARPETA_QR_TILES))
            {
                // miramos todos los nombres de los archivos en la carpeta
                string[] files = isolatedStore.GetFileNames(CARPETA_QR_TILES + "/*");

                // para cada imagen comprobamos si tiene un tile anclado. Si no es asi, la borramos
                foreach (string fileN in files)
                {
                    // GetFileNames returns bare names such as "guid.png", which match the id used
                    // in each tile's navigation URI.
                    Microsoft.Phone.Shell.ShellTile t = GetTile(fileN);

                    if (t == null)
                    {
                        // no hay ningún tile usándola, borramos
                        try
                        {
                            // A failed delete is ignored, so one missing file does not stop the
                            // rest of the cleanup.
                            isolatedStore.DeleteFile(CARPETA_QR_TILES + "/" + fileN);
                        }
                        catch (Exception)
                        {
                            // si  se ha borrado antes por cualquier motivo no lo borramos
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Renders a 173x173 front tile, stores it as a PNG under CARPETA_QR_TILES and pins a tile
        /// whose back shows titulo and textoAtras.
        /// </summary>
        void crearTileNuevo(string filename, string titulo, string textoAtras)
        {
            // create the data from these two properties
            TileData data = new TileData { ImageFilename = filename };

            // apply this to the front tile
            FrontTile ft = new FrontTile();
            ft.DataContext = data; // context automatically updates the control
            // The control must be laid out at tile size before it is drawn into the bitmap, or it
            // renders empty.
            ft.Arrange(new Rect(0, 0, 173, 173)); // set the size of the control
            ft.Measure(new Size(173, 173));

            // create the render target
            WriteableBitmap renderTarget = new WriteableBitmap(ft, null);
            // Invalidate forces the render, so the pixels are in the bitmap before it is encoded.
            renderTarget.Invalidate(); // renders it

            // create an editable image and save as PNG
            EditableImage ei = EditableImage.FromBitmapImage(renderTarget);

            // now save this PNG in isolated storage
            IsolatedStorageFile isolatedStore = IsolatedStorageFile.GetUserStoreForApplication();
            // The folder has to exist before the stream is opened, or creating the file fails.
            if (!isolatedStore.DirectoryExists(CARPETA_QR_TILES))
            {
                isolatedStore.CreateDirectory(CARPETA_QR_TILES);
            }
            
            // For example "3f2a...9c.jpg" becomes "3f2a...9c.png". This name is then used for the
            // file, the background URI and the tile id.
            filename = filename.Replace(".jpg", ".png");
            using (var iso = new IsolatedStorageFileStream(CARPETA_QR_TILES + "/" + filename, System.IO.FileMode.Create, System.IO.FileAccess.Write, IsolatedStorageFile.GetUserStoreForApplication())) // mode of FileMode.Create will overwrite if exists         
            using (Stream stream = ei.GetStream())
                stream.CopyTo(iso);

            // how dow we address the live tile?
            var uriStr = CARPETA_QR_TILES + "/" + filename;
                               
            // START NEW BACK SIDE TILE
            StandardTileData newTile = new StandardTileData
            {
                BackgroundImage = new Uri("isostore:" + uriStr, UriKind.Absolute),
                Title = " ",
                Count = 0,
                BackTitle = titulo,
                BackContent = textoAtras
            };

            // The tile id in the URI is the PNG name, which is what the cleanup compares against
            // when it decides what to delete.
            ShellTile.Create(GetTileUri(filename), newTile);

            // END NEW TILE
        }

        private Uri GetTileUri(string id)
        {
            return new Uri("/MainPage.xaml?id=" + id, UriKind.Relative);
        }

        private ShellTile GetTile(string id)
        {
            // Uri equality means only a tile built by GetTileUri with the same id matches; null
            // means no pinned tile uses that file.
            return ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri == GetTileUri(id));
        }


    }
}
