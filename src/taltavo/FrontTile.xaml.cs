/*
 * User control whose code-behind only loads its XAML-defined layout.
 */
#region

using System.Windows;
using System.Windows.Controls;

#endregion

namespace taltavo {
    public partial class FrontTile : UserControl {
        public FrontTile() {
            InitializeComponent();
        }
    }
}
