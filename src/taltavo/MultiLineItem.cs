/*
 * Bindable item with three string dependency properties, Line1 to Line3, for display in lists.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace taltavo
{
    public class MultiLineItem : DependencyObject
    {
        /// <summary>
        /// Registering with null metadata leaves each line's default value as null until it is set.
        /// The wrappers only call GetValue and SetValue, so bindings and the CLR properties share
        /// one stored value.
        /// </summary>
        public static readonly DependencyProperty Line1Property = DependencyProperty.Register("Line1", typeof(String), typeof(MultiLineItem), null);
 
        public String Line1
        {
            get{ return (String)this.GetValue(Line1Property);}
            set { this.SetValue(Line1Property, value); }
        }

        public static readonly DependencyProperty Line2Property = DependencyProperty.Register("Line2", typeof(String), typeof(MultiLineItem), null);
 
        public String Line2
        {
            get {return (String)this.GetValue(Line2Property);}
            set { this.SetValue(Line2Property, value); }
        }

        public static readonly DependencyProperty Line3Property= DependencyProperty.Register("Line3", typeof(String), typeof(MultiLineItem), null);

        public String Line3
        {
            get { return (String)this.GetValue(Line3Property); }
            set { this.SetValue(Line3Property, value); }
        }

        public MultiLineItem() {}
    }
}
