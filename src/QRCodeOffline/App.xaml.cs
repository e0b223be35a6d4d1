/*
 * Application object whose public fields carry the QR reader, the last decoded result and history
 * entry, the code image and two flags between pages; its constructor creates the frame and makes
 * it the root visual.
 */
using System.Windows;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Controls;
using com.google.zxing.qrcode;
using taltavo;

namespace QRCodeOffline
{
    public partial class App : Application
    {
        public PhoneApplicationFrame RootFrame { get; private set; }

        // Shared between the pages
        public QRCodeReader reader;
        public comboResult lastResult;
        public qrClass lastQR;
        public WriteableBitmap QRimage;
        public bool procesadoBotonDerechoShare;
        public bool abriendoGaleriaQ;

        public App()
        {
            InitializeComponent();

            RootFrame = new PhoneApplicationFrame();
            RootVisual = RootFrame;
        }
    }
}
