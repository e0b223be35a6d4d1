/*
 * Plain data holder for one app entry's name, description, icon URI string and link, which
 * appControlItem reads to fill its display.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace taltavo
{
    public class appClass
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Icon { get; set; }
        public string Link { get; set; }

        #region constructor
        public appClass() { }
        #endregion
    }//appClass
}
