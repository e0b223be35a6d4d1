// Stand-in for Silverlight's XAML parser: builds the element tree of an embedded .xaml page.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace System.Windows
{
    internal static class Xaml
    {
        private const string X = "http://schemas.microsoft.com/winfx/2006/xaml";

        private static readonly string[] DefaultNamespaces =
        {
            "System.Windows", "System.Windows.Controls", "System.Windows.Media", "System.Windows.Media.Animation"
        };

        private static readonly Assembly App = typeof(Xaml).Assembly;

        /// <summary>The .xaml embedded under its path, e.g. "taltavo/FrontTile.xaml".</summary>
        public static XElement Read(string path)
        {
            using (Stream s = App.GetManifestResourceStream(path))
            {
                if (s == null) throw new InvalidOperationException("No page at /" + path);
                return XElement.Load(s);
            }
        }

        public static Type ClassOf(string path)
        {
            return App.GetType((string)Read(path).Attribute(XName.Get("Class", X)));
        }

        public static void Load(object component, string path)
        {
            Dictionary<string, object> scope = new Dictionary<string, object>();
            Fill(component, Read(path), component, scope);
            FrameworkElement fe = component as FrameworkElement;
            if (fe != null) fe.NameScope = scope;
        }

        public static object Create(XElement el, object component, Dictionary<string, object> scope)
        {
            Type t = TypeOf(el.Name);
            object o = Activator.CreateInstance(t);
            if (o is DataTemplate)
            {
                ((DataTemplate)o).Content = el.Elements().First();
                ((DataTemplate)o).Component = component;
                return o;
            }
            Fill(o, el, component, scope);
            return o;
        }

        private static Type TypeOf(XName name)
        {
            string ns = name.NamespaceName;
            IEnumerable<string> spaces = ns.StartsWith("clr-namespace:")
                ? new[] { ns.Substring(14).Split(';')[0] } : DefaultNamespaces;
            foreach (string space in spaces)
            {
                Type t = App.GetType(space + "." + name.LocalName);
                if (t != null) return t;
            }
            throw new InvalidOperationException("No element type " + name);
        }

        private static void Fill(object o, XElement el, object component, Dictionary<string, object> scope)
        {
            Type t = o.GetType();
            foreach (XAttribute a in el.Attributes())
            {
                string n = a.Name.LocalName;
                // Names with a dot, such as the attached Grid.Row, are skipped here, unlike
                // Silverlight, which sets them through the owner's SetRow. Also skipped are x:
                // attributes other than Name.
                if (a.IsNamespaceDeclaration || n.Contains('.')) continue;
                if (a.Name.NamespaceName == X)
                {
                    if (n == "Name") Name(o, a.Value, scope);
                    continue;
                }
                EventInfo ev = t.GetEvent(n);
                if (ev != null)
                {
                    MethodInfo m = component.GetType().GetMethod(a.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    ev.AddEventHandler(o, Delegate.CreateDelegate(ev.EventHandlerType, component, m));
                    continue;
                }
                PropertyInfo p = t.GetProperty(n);
                // In this stub an attribute with no writable property is skipped, while
                // Silverlight's parser fails the load. Brace values other than Binding, such as
                // StaticResource, are never resolved here, unlike Silverlight.
                if (p == null || !p.CanWrite) continue;
                else if (a.Value.StartsWith("{Binding"))
                {
                    string path = a.Value.Substring(8).TrimEnd('}').Trim();
                    if (path.StartsWith("Path=")) path = path.Substring(5);
                    FrameworkElement fe = (FrameworkElement)o;
                    if (fe.Bindings == null) fe.Bindings = new List<KeyValuePair<PropertyInfo, string>>();
                    fe.Bindings.Add(new KeyValuePair<PropertyInfo, string>(p, path));
                }
                else if (!a.Value.StartsWith("{"))
                {
                    object v = Convert(a.Value, p.PropertyType);
                    if (v != null) p.SetValue(o, v);
                }
            }
            foreach (XElement child in el.Elements())
            {
                string n = child.Name.LocalName;
                int dot = n.IndexOf('.');
                if (dot < 0)
                {
                    AddContent(o, Create(child, component, scope));
                    continue;
                }
                // A property element, Owner.Property: set on this object, or through Owner.SetProperty.
                string prop = n.Substring(dot + 1);
                List<object> values = child.Elements().Select(c => Create(c, component, scope)).ToList();
                PropertyInfo p = t.GetProperty(prop);
                MethodInfo setter = p != null ? null : TypeOf(XName.Get(n.Substring(0, dot), child.Name.NamespaceName)).GetMethod("Set" + prop);
                if (p != null && p.CanWrite && values.Count == 1 && p.PropertyType.IsInstanceOfType(values[0])) p.SetValue(o, values[0]);
                else if (p != null && p.GetValue(o) is IList)
                {
                    foreach (object v in values) ((IList)p.GetValue(o)).Add(v);
                }
                else if (setter != null && values.Count == 1) setter.Invoke(null, new[] { o, values[0] });
            }
        }

        private static void Name(object o, string name, Dictionary<string, object> scope)
        {
            scope[name] = o;
            if (o is FrameworkElement) ((FrameworkElement)o).Name = name;
        }

        /// <summary>Children, items, content or child: whichever the element holds.</summary>
        private static void AddContent(object o, object child)
        {
            if (child is FrameworkElement && o is FrameworkElement) ((FrameworkElement)child).Parent = (FrameworkElement)o;
            foreach (string n in new[] { "Children", "Items", "Content", "Child" })
            {
                PropertyInfo p = o.GetType().GetProperty(n);
                if (p == null) continue;
                if (typeof(IList).IsAssignableFrom(p.PropertyType)) ((IList)p.GetValue(o)).Add(child);
                else p.SetValue(o, child);
                return;
            }
        }

        private static object Convert(string text, Type type)
        {
            try
            {
                if (type == typeof(object) || type == typeof(string)) return text;
                return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
            }
            catch (Exception)
            {
                // Text that the converter can't read gives null, and the property keeps its value.
                // Silverlight throws a XamlParseException for such a value.
                return null;
            }
        }
    }
}
