/*
 * Keeps a newest-first history of codes in IsolatedStorageSettings under one key and saves JPEG
 * images as isolated storage files; each read of QRrecientes returns the stored collection or a
 * fresh empty one, and each write saves the settings at once.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows.Media.Imaging;

namespace taltavo
{
    /// <summary>
    /// The history of codes in the application settings, and images in isolated storage.
    /// </summary>
    public class settingsClass
    {
        private const string KEY_QR_RECIENTES = "QRrecientes";

        public ObservableCollection<qrClass> QRrecientes
        {
            get
            {
                ObservableCollection<qrClass> lista;
                // A missing key or a stored null gives a new empty collection, which is stored
                // only once it is assigned back through the setter.
                if (IsolatedStorageSettings.ApplicationSettings.TryGetValue<ObservableCollection<qrClass>>(KEY_QR_RECIENTES, out lista) && lista != null)
                    return lista;
                return new ObservableCollection<qrClass>();
            }
            set
            {
                IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
                settings[KEY_QR_RECIENTES] = value;
                settings.Save();
            }
        }

        // The newest code goes first
        public void GuardarEnHistorico(qrClass qr)
        {
            // The assignment back through the setter stores the list the first time and calls
            // Save; the insert alone would not save.
            ObservableCollection<qrClass> lista = QRrecientes;
            lista.Insert(0, qr);
            QRrecientes = lista;
        }

        public bool GuardarImagen(WriteableBitmap wb, string filename)
        {
            try
            {
                IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();
                // FileMode.Create replaces an existing file of the same name.
                using (IsolatedStorageFileStream stream = store.OpenFile(filename, FileMode.Create, FileAccess.Write))
                {
                    wb.SaveJpeg(stream, wb.PixelWidth, wb.PixelHeight, 0, 100);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
