/*
 * User control that shows one appClass entry's icon, name and description, and keeps the entry so
 * that callers can later read back its link and name.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Resources;

namespace taltavo
{
    public partial class appControlItem : UserControl
    {
        private appClass mApp;

        public appControlItem(appClass _app)
        {
            mApp = _app;

            InitializeComponent();

            // Icon is passed to the Uri constructor as a single string, so a relative path or a
            // null Icon throws here and the control is not built.
            imgLogo.Source = new BitmapImage(new Uri(mApp.Icon));
            Titulo.Text = mApp.Name;
            Descripcion.Text = mApp.Description;
        }//construct

        #region API_tipoapp
        public string getLink()
        {
            return mApp.Link;
        }//getLink
        public string getName()
        {
            return mApp.Name;
        }//getName
        #endregion

    }//appControlItem
}
