// Stand-in for Silverlight's XAML reader: builds a page or the App from its embedded XAML with the
// stand-in's types, hooks events by handler name to the root object and registers x:Name for
// FindName. Layout-only attributes, markup extensions and unknown elements are passed over.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace Microsoft.Phone
{
    internal static class XamlLoader
    {
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static void Load(object component, Uri uri)
        {
            Build(component, component, Read(uri));
        }

        /// <summary>The page class that "/X.xaml" of the running app names in its x:Class.</summary>
        public static Type PageType(Uri uri)
        {
            var app = Application.Current.GetType().Assembly;
            // The uri's whole text, including any query string, becomes part of the resource name,
            // so "/X.xaml?key=value" finds no resource here, while phone navigation strips the
            // query and hands it to the page.
            var xaml = Read(new Uri("/" + app.GetName().Name + ";component" + uri.OriginalString, UriKind.Relative));
            return app.GetType((string)xaml.Attribute(X + "Class"), true);
        }

        // "/Assembly;component/Path" names the resource Path of Assembly.
        static XElement Read(Uri uri)
        {
            string[] parts = uri.OriginalString.TrimStart('/').Split(new[] { ";component/" }, 2, StringSplitOptions.None);
            using (Stream stream = Assembly.Load(parts[0]).GetManifestResourceStream(parts[1]))
            {
                if (stream == null)
                    throw new FileNotFoundException("No XAML resource " + uri);
                return XElement.Load(stream);
            }
        }

        static void Build(object root, object target, XElement xaml)
        {
            Type type = target.GetType();
            foreach (XAttribute attribute in xaml.Attributes())
            {
                string name = attribute.Name.LocalName;
                if (attribute.Name == X + "Name" && root is FrameworkElement)
                    ((FrameworkElement)root).Names[attribute.Value] = target;
                if (attribute.IsNamespaceDeclaration || attribute.Name.Namespace != XNamespace.None || name.Contains("."))
                    continue;
                EventInfo handler = type.GetEvent(name);
                PropertyInfo property = type.GetProperty(name);
                if (handler != null)
                    handler.AddEventHandler(target, Delegate.CreateDelegate(handler.EventHandlerType, root,
                        root.GetType().GetMethod(attribute.Value, Members)));
                else if (property != null && property.CanWrite && !attribute.Value.StartsWith("{"))
                    property.SetValue(target, Convert(attribute.Value, property.PropertyType));
            }
            foreach (XElement child in xaml.Elements())
            {
                string name = child.Name.LocalName;
                if (!name.Contains("."))
                {
                    var element = Create(root, child) as UIElement;
                    if (element != null && target is UIElement)
                        ((UIElement)target).Elements.Add(element);
                    continue;
                }
                // A property element: Owner.Property holds one value or a list of them.
                PropertyInfo property = type.GetProperty(name.Substring(name.IndexOf('.') + 1));
                if (property == null)
                    continue;
                var list = property.GetValue(target) as IList;
                foreach (XElement value in child.Elements())
                {
                    object item = Create(root, value);
                    if (item == null)
                        continue;
                    if (list != null)
                        list.Add(item);
                    else
                        property.SetValue(target, item);
                }
            }
        }

        static object Create(object root, XElement xaml)
        {
            Type type = ClrType(xaml.Name);
            // An element whose type is not found is skipped together with everything inside it,
            // while Silverlight's XAML parser throws.
            if (type == null)
                return null;
            object target = Activator.CreateInstance(type);
            if (target is DataTemplate)
                ((DataTemplate)target).Xaml = xaml.Elements().First();
            else
                Build(root, target, xaml);
            return target;
        }

        // "clr-namespace:NS;assembly=A" names NS in A; the default namespace holds System.Windows.Controls
        // and System.Windows.
        static Type ClrType(XName name)
        {
            string ns = name.NamespaceName;
            if (ns.StartsWith("clr-namespace:"))
            {
                string[] parts = ns.Substring(14).Split(';');
                return Assembly.Load(parts[1].Substring(9)).GetType(parts[0] + "." + name.LocalName);
            }
            return typeof(TextBlock).Assembly.GetType("System.Windows.Controls." + name.LocalName)
                ?? typeof(TextBlock).Assembly.GetType("System.Windows." + name.LocalName);
        }

        static object Convert(string value, Type type)
        {
            if (type.IsEnum)
                return Enum.Parse(type, value);
            if (type == typeof(Uri))
                return new Uri(value, UriKind.RelativeOrAbsolute);
            return System.Convert.ChangeType(value, type);
        }
    }
}
