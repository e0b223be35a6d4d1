/*
 * Builds QR codes from the user's input on a pivot page. There is one tab each for plain text,
 * SMS, phone, geo coordinates, email, calendar event and contact. Every generarQR* method checks
 * its required fields and has qrUtils turn the input into a payload string, then into an image. It
 * stores that image in App.QRimage and a qrClass record in App.lastQR, then navigates to
 * QRgeneradoPage, which reads both. cambiarIdioma must run before any handler because it creates
 * rm, which every error message uses. The generic button and the Enter key route to whichever tab
 * is selected.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using com.google.zxing;
using com.google.zxing.common;
using System.Windows.Media.Imaging;
using com.google.zxing.qrcode;
using System.IO;
using Microsoft.Phone.Tasks;
using System.Device.Location;
using System.Threading;
using Microsoft.Xna.Framework.Media;
using com.google.zxing.client.result;
using taltavo;

using System.Reflection;
using System.Resources;


namespace QRCodeOffline
{
    public partial class PivotCrear : PhoneApplicationPage
    {
        /// <summary>
        /// Created by cambiarIdioma and read by every validation message and by guardarCanvas, so
        /// it must be set before any click handler runs.
        /// </summary>
        private ResourceManager rm;

        public PivotCrear()
        {
            InitializeComponent();
            
            // Passing null leaves the thread cultures untouched, so labels resolve for the
            // device's current UI culture; this call also creates rm.
            cambiarIdioma(null);

            // The event generator reads Value.Value from these pickers, so they start with a
            // concrete date instead of null.
            datePickerEventoIni.Value = DateTime.Now;
            datePickerEventoFin.Value = DateTime.Now;

        }

        //Traducimos la interfaz

        public void cambiarIdioma(string langCode)
        {
            // Null means keep the current culture and just reload the labels.
            if (langCode != null)
            {
                // Only codes longer than two characters switch culture. For example, "es-ES" (5
                // characters) sets both cultures, while "es" (2) falls through and changes
                // nothing.
                if (langCode.Length > 2)//Then we have region info as well
                {
                    // UI culture drives which strings.resx ResourceManager picks; CurrentCulture
                    // drives date and number formatting such as the float parsing in generarQRGEO.
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(langCode);
                    System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(langCode);
                }
            }
            // A new manager is built on every call; GetString resolves against CurrentUICulture at
            // lookup time, so setting the culture above before these lookups is what makes the
            // switch visible.
            rm = new ResourceManager("QRCodeOffline.strings", Assembly.GetExecutingAssembly());
            pivot.Title = rm.GetString("titulo_app").ToUpper();
            PivotItemText.Header = rm.GetString("texto");
            lblEscribeElTexto.Text = rm.GetString("escribe_el_texto");
            PivotItemSms.Header = rm.GetString("sms");
            lblNumTelefono.Text = rm.GetString("numero_telefono");
            lblTextoSMS.Text = rm.GetString("texto_sms");
            PivotItemTel.Header = rm.GetString("telefono");
            // The same "numero_telefono" key labels the SMS, phone and contact tabs.
            lblNumTelefono2.Text = rm.GetString("numero_telefono");
            PivotItemGEO.Header = rm.GetString("geo");
            lblLatitud.Text = rm.GetString("latitud");
            lblLongitud.Text = rm.GetString("longitud");
            PivotItemEmail.Header = rm.GetString("email");
            lblEmail.Text = rm.GetString("direccion_email");
            PivotItemEvent.Header = rm.GetString("evento");
            lblTitulo.Text = rm.GetString("titulo");
            cbTodoElDiaEvento.Content = rm.GetString("todo_el_dia");
            lblInicio.Text = rm.GetString("inicio");
            lblFinal.Text = rm.GetString("final");
            lblDescripcion.Text = rm.GetString("descripcion");
            lblLugar.Text = rm.GetString("lugar");
            PivotItemContact.Header = rm.GetString("contacto");
            toggleSwitchContact.Header = rm.GetString("formato_contacto");
            lblNombre.Text = rm.GetString("nombre");
            lblNumTelefono3.Text = rm.GetString("numero_telefono");
            lblEmail2.Text = rm.GetString("direccion_email");
            lblWeb.Text = rm.GetString("web");
            lblEmpresa.Text = rm.GetString("empresa");
            lblDireccion.Text = rm.GetString("direccion");
            lblNotas.Text = rm.GetString("notas");
            btnGenerarGenerico.Content = rm.GetString("generar");

            
        }

        //Generar SMS
        private void btnGenerarSMS_Click(object sender, RoutedEventArgs e)
        {
            generarQRSms();
        }

        /// <summary>
        /// Both the number and the message body are required. The stored record uses the number as
        /// its title and the encoded SMS string as its text.
        /// </summary>
        private void generarQRSms()
        {
            //Antes de generar, comprobamos si el número o el texto están vacíos
            if (txtNumSms.Text == "" || txtCuerpoSms.Text == "")
            {
                MessageBox.Show(rm.GetString("escribe_algo"), "Error", MessageBoxButton.OK);
                return;
            }

            // A fresh qrUtils is created per generation; no encoder state is kept between clicks.
            qrUtils qr = new qrUtils();
            string sms = qr.qrSMStoString(txtNumSms.Text, txtCuerpoSms.Text);
            (Application.Current as App).QRimage = qr.crearQRCode(sms);

            //Lo guardamos como último QR generado
            (Application.Current as App).lastQR = new qrClass(
                sms, //texto
                txtNumSms.Text,//titulo
                ParsedResultType.SMS.ToString(), //type
                DateTime.Now);//fecha

            // Navigation comes last so QRgeneradoPage finds QRimage and lastQR already filled in.
            NavigationService.Navigate(new Uri("/QRgeneradoPage.xaml", UriKind.Relative));
        }

        private void guardarCanvas(Canvas can)
        {
            // Renders the canvas's current visual tree into a bitmap at its on-screen pixel size.
            WriteableBitmap bmp = new WriteableBitmap(can, null);
            MediaLibrary mediaLibrary = new MediaLibrary();
            MemoryStream stream = new MemoryStream();

            // Orientation 0 and quality 100 give an unrotated, maximum-quality JPEG.
            bmp.SaveJpeg(stream, bmp.PixelWidth, bmp.PixelHeight, 0, 100);
            //Volvemos al inicio del stream antes de guardar la imagen
            stream.Seek(0, SeekOrigin.Begin);
            // SaveJpeg leaves the stream at its end, hence the seek above, so SavePicture reads
            // the whole image. The file name carries only the short time of day.
            mediaLibrary.SavePicture("qrcode_" + DateTime.Now.ToShortTimeString() + ".jpg", stream);
            MessageBox.Show(rm.GetString("imagen_guardada"), "Ok", MessageBoxButton.OK);
        }

        //Generar TEXTO
        private void btnGenerarText_Click(object sender, RoutedEventArgs e)
        {
            generarQRText();

        }

        /// <summary>
        /// Plain text is used unchanged as both the QR payload and the stored title.
        /// </summary>
        private void generarQRText()
        {
            //Antes de generar, comprobamos si el texto está vacío
            if (txtText.Text == "")
            {
                MessageBox.Show(rm.GetString("escribe_algo"), "Error", MessageBoxButton.OK);
                return;
            }

            qrUtils qr = new qrUtils();
            (Application.Current as App).QRimage = qr.crearQRCode(txtText.Text);

            //Lo guardamos como último QR generado
            (Application.Current as App).lastQR = new qrClass(
                txtText.Text, //texto
                txtText.Text,//titulo
                ParsedResultType.TEXT.ToString(), //type
                DateTime.Now);//fecha

            NavigationService.Navigate(new Uri("/QRgeneradoPage.xaml", UriKind.Relative));
        }

        //Generar TELEFONO
        private void btnGenerarTel_Click(object sender, RoutedEventArgs e)
        {
            generarQRTel();
        }

        private void generarQRTel()
        {
            //Antes de generar, comprobamos si el número está vacío
            if (txtNumTel.Text == "")
            {
                MessageBox.Show(rm.GetString("escribe_algo"), "Error", MessageBoxButton.OK);
                return;
            }

            qrUtils qr = new qrUtils();
            // The raw number is wrapped by qrTelToString; the title keeps the number as typed.
            string tel = qr.qrTelToString(txtNumTel.Text);
            (Application.Current as App).QRimage = qr.crearQRCode(tel);

            //Lo guardamos como último QR generado
            (Application.Current as App).lastQR = new qrClass(
                tel, //texto
                txtNumTel.Text,//titulo
                ParsedResultType.TEL.ToString(), //type
                DateTime.Now);//fecha

            NavigationService.Navigate(new Uri("/QRgeneradoPage.xaml", UriKind.Relative));
        }

        //Generar GEO
        private void btnGenerarGEO_Click(object sender, RoutedEventArgs e)
        {
            generarQRGEO();
        }

        private void generarQRGEO()
        {
            //Antes de generar, comprobamos si la latitud o la longitud están vacías
            if (txtLat.Text == "" || txtLon.Text == "")
            {
                MessageBox.Show(rm.GetString("escribe_algo"), "Error", MessageBoxButton.OK);
                return;
            }

            float x;
            // Both values go into the same throwaway x; the check only confirms each field parses
            // under the current culture, and the original text, not the parsed float, is what gets
            // encoded.
            if (!float.TryParse(txtLat.Text, out x) || !float.TryParse(txtLon.Text, out x))
            {
                MessageBox.Show(rm.GetString("escribe_coordenadas"), "Error", MessageBoxButton.OK);
                return;
            }

            qrUtils qr = new qrUtils();
            // The third argument is passed as an empty string.
            string geo = qr.qrGEOtoString(txtLat.Text, txtLon.Text, "");
            (Application.Current as App).QRimage = qr.crearQRCode(geo);

            //Lo guardamos como último QR generado
            (Application.Current as App).lastQR = new qrClass(
                geo, //texto
                txtLat.Text + ", " + txtLon.Text,//titulo
                ParsedResultType.GEO.ToString(), //type
                DateTime.Now);//fecha

            NavigationService.Navigate(new Uri("/QRgeneradoPage.xaml", UriKind.Relative));
        }


        //Generar EMAIL
        private void btnGenerarEmail_Click(object sender, RoutedEventArgs e)
        {
            generarQREmail();
        }

        private void generarQREmail()
        {
            //Antes de generar, comprobamos si la dirección está vacía
            if (txtEmail.Text == "")
            {
                MessageBox.Show(rm.GetString("escribe_algo"), "Error", MessageBoxButton.OK);
                return;
            }

            qrUtils qr = new qrUtils();
            // Only the address is required.
            string email = qr.qrEmailToString(txtEmail.Text);
            (Application.Current as App).QRimage = qr.crearQRCode(email);

            //Lo guardamos como último QR generado
            (Application.Current as App).lastQR = new qrClass(
                email, //texto
                txtEmail.Text,//titulo
                ParsedResultType.EMAIL_ADDRESS.ToString(), //type
                DateTime.Now);//fecha

            NavigationService.Navigate(new Uri("/QRgeneradoPage.xaml", UriKind.Relative));
        }


        //Generar EVENTO
        private void btnGenerarEvento_Click(object sender, RoutedEventArgs e)
        {
            generarQREvento();
        }

        private void generarQREvento()
        {
            //Antes de generar, comprobamos si el título está vacío
            if (txtTituloEvento.Text == "")
            {
                // Only the title is required; place and description may be empty strings.
                MessageBox.Show(rm.GetString("escribe_algo"), "Error", MessageBoxButton.OK);
                return;
            }

            qrUtils qr = new qrUtils();
            // The date pickers carry a full DateTime, including whatever time they held, such as
            // the construction time.
            DateTime evtIni = datePickerEventoIni.Value.Value, evtFin = datePickerEventoFin.Value.Value;
            // For timed events, the day from the date picker is combined with the time picker's
            // time. A date-picker value of 10:15 on some day plus a time picker at 18:30 gives
            // 18:30 on that day. All-day events keep the date-picker values as they are.
            if (cbTodoElDiaEvento.IsChecked == false)
            {
                evtIni = evtIni.Date.Add(timePickerEventoIni.Value.Value.TimeOfDay);
                evtFin = evtFin.Date.Add(timePickerEventoFin.Value.Value.TimeOfDay);
            }
                
            // The all-day flag is passed through so qrEventToString can format the event as
            // all-day.
            string evt = qr.qrEventToString(txtTituloEvento.Text,
                evtIni,evtFin,
                txtLugarEvento.Text,
                txtDescripcionEvento.Text,
                cbTodoElDiaEvento.IsChecked.Value);

            (Application.Current as App).QRimage = qr.crearQRCode(evt);

            //Lo guardamos como último QR generado
            (Application.Current as App).lastQR = new qrClass(
                evt, //texto
                txtTituloEvento.Text,//titulo
                ParsedResultType.CALENDAR.ToString(), //type
                DateTime.Now);//fecha

            NavigationService.Navigate(new Uri("/QRgeneradoPage.xaml", UriKind.Relative));
        }

        private void cbTodoElDiaEvento_Checked(object sender, RoutedEventArgs e)
        {
            // All-day events ignore the time pickers, so they are hidden.
            timePickerEventoIni.Visibility = Visibility.Collapsed;
            timePickerEventoFin.Visibility = Visibility.Collapsed;
        }

        private void cbTodoElDiaEvento_Unchecked(object sender, RoutedEventArgs e)
        {
            // The time pickers are shown again because generarQREvento reads them whenever the box
            // is unchecked.
            timePickerEventoIni.Visibility = Visibility.Visible;
            timePickerEventoFin.Visibility = Visibility.Visible;
        }


        //Generar CONTACTO
        private void btnGenerarContact_Click(object sender, RoutedEventArgs e)
        {
            generarQRContacto();
        }

        private void generarQRContacto()
        {
            //Antes de generar, comprobamos si el nombre está vacío
            if (txtContactNombre.Text == "")
            {
                MessageBox.Show(rm.GetString("escribe_algo"), "Error", MessageBoxButton.OK);
                return;
            }

            qrUtils qr = new qrUtils();
            string cont;
            // The switch off encodes a vCard and on encodes a MECARD from the same seven fields;
            // the switch's Content text is kept in step by the two handlers below.
            if (toggleSwitchContact.IsChecked == false)
                cont = qr.qrVCardToString(txtContactNombre.Text, txtContactEmpresa.Text, txtContactTelf.Text,
                    txtContactWeb.Text, txtContactEmail.Text, txtContactDireccion.Text, txtContactNotas.Text);
            else
                cont = qr.qrMECARDtoString(txtContactNombre.Text, txtContactEmpresa.Text, txtContactTelf.Text,
                    txtContactWeb.Text, txtContactEmail.Text, txtContactDireccion.Text, txtContactNotas.Text);

            (Application.Current as App).QRimage = qr.crearQRCode(cont);

            //Lo guardamos como último QR generado
            (Application.Current as App).lastQR = new qrClass(
                cont, //texto
                txtContactNombre.Text,//titulo
                ParsedResultType.ADDRESSBOOK.ToString(), //type
                DateTime.Now);//fecha

            NavigationService.Navigate(new Uri("/QRgeneradoPage.xaml", UriKind.Relative));
        }

        private void toggleSwitchContact_Checked(object sender, RoutedEventArgs e)
        {
            // The label is fixed text, not taken from rm, so it is not translated.
            toggleSwitchContact.Content = "MECard";
        }

        private void toggleSwitchContact_Unchecked(object sender, RoutedEventArgs e)
        {
            toggleSwitchContact.Content = "vCard";
        }

        private void pivot_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        //Generar
        private void btnGenerarGenerico_Click(object sender, RoutedEventArgs e)
        {
            // SelectedItem is compared by reference with each named PivotItem; if nothing matches,
            // the click does nothing.
            if (pivot.SelectedItem == PivotItemText)
            {
                generarQRText();
            }
            else if (pivot.SelectedItem == PivotItemSms)
            {
                generarQRSms();
            }
            else if (pivot.SelectedItem == PivotItemTel)
            {
                generarQRTel();
            }
            else if (pivot.SelectedItem == PivotItemGEO)
            {
                generarQRGEO();
            }
            else if (pivot.SelectedItem == PivotItemEmail)
            {
                generarQREmail();
            }
            else if (pivot.SelectedItem == PivotItemContact)
            {
                generarQRContacto();
            }
            else if(pivot.SelectedItem == PivotItemEvent)
            {
                generarQREvento();
            }
            
        }

        //Guardar
        private void btnGuardarGenerico_Click(object sender, RoutedEventArgs e)
        {

        }

        private void txtGenerico_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter only moves focus to the generic button; it does not itself generate a code.
            if (e.Key == Key.Enter)
                btnGenerarGenerico.Focus();
        }
    }
}
