/*
 * Gives a tile its picture from isolated storage: each read of Imagen opens the file named by
 * ImageFilename and decodes it into a new BitmapImage.
 */
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace taltavo
{
    /// <summary>
    /// What FrontTile shows: the picture saved in isolated storage as ImageFilename.
    /// </summary>
    public class TileData
    {
        public string ImageFilename { get; set; }

        public ImageSource Imagen
        {
            get
            {
                BitmapImage bi = new BitmapImage();
                // A missing file makes OpenFile throw, and the exception leaves this getter.
                using (IsolatedStorageFileStream stream = IsolatedStorageFile.GetUserStoreForApplication().OpenFile(ImageFilename, FileMode.Open, FileAccess.Read))
                {
                    bi.SetSource(stream);
                }
                return bi;
            }
        }
    }
}
