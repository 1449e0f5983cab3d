// Stand-in for Silverlight's XAML loader behind Application.LoadComponent: builds a component's
// elements from its XAML (an embedded resource), sets their properties, fills the component's
// name scope from x:Name and joins event attributes such as Click to the component's methods.
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Xml.Linq;

namespace System.Windows
{
    internal static class Xaml
    {
        private static readonly XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";

        internal static void Load(object component, Uri resourceLocator)
        {
            string file = resourceLocator.OriginalString.Substring(resourceLocator.OriginalString.LastIndexOf('/') + 1);
            using var stream = component.GetType().Assembly.GetManifestResourceStream(file)
                ?? throw new InvalidOperationException("No XAML resource " + file);
            Fill(component, XElement.Load(stream), component as FrameworkElement, component);
        }

        private static object Create(XElement element, FrameworkElement scope, object component)
        {
            string ns = element.Name.NamespaceName;
            var type = ns.StartsWith("clr-namespace:")
                ? component.GetType().Assembly.GetType(ns.Substring(14) + "." + element.Name.LocalName, true)
                : Find(element.Name.LocalName);
            object o = Activator.CreateInstance(type);
            Fill(o, element, scope, component);
            return o;
        }

        private static void Fill(object o, XElement element, FrameworkElement scope, object component)
        {
            foreach (var a in element.Attributes().Where(a => !a.IsNamespaceDeclaration && a.Name != x + "Class"))
            {
                if (a.Name == x + "Name")
                {
                    ((DependencyObject)o).name = a.Value;
                    scope.names[a.Value] = o;
                }
                else Set(o, a.Name.LocalName, a.Value, component);
            }
            if (o is Storyboard storyboard) storyboard.scope = scope;
            foreach (var child in element.Elements())
            {
                int dot = child.Name.LocalName.IndexOf('.');
                if (dot < 0)
                {
                    Add(o, Create(child, scope, component));
                    continue;
                }
                var property = o.GetType().GetProperty(child.Name.LocalName.Substring(dot + 1));
                foreach (var item in child.Elements())
                {
                    object value = Create(item, scope, component);
                    if (property.GetValue(o) is IDictionary dictionary)
                        dictionary.Add((string)item.Attribute(x + "Key") ?? (string)item.Attribute(x + "Name"), value);
                    else property.SetValue(o, value);
                }
            }
        }

        private static void Add(object parent, object child)
        {
            switch (parent)
            {
                case Panel panel: panel.Children.Add((UIElement)child); break;
                case UserControl control: control.Content = (UIElement)child; break;
                case Storyboard storyboard: storyboard.Children.Add((Timeline)child); break;
                default: throw new InvalidOperationException(parent.GetType().Name + " takes no content");
            }
        }

        /// <summary>
        /// Elements outside a clr-namespace match by bare name against this assembly's public
        /// types, whatever their xmlns. An unknown name throws InvalidOperationException from First
        /// here, where Silverlight's parser throws XamlParseException.
        /// </summary>
        private static Type Find(string name) => typeof(Xaml).Assembly.GetTypes().First(t => t.IsPublic && t.Name == name);

        /// <summary>Sets a property, an attached property such as Canvas.Left, or an event
        /// (to the component's method of that name), from XAML text or a value.</summary>
        internal static void Set(object o, string name, object value, object component)
        {
            int dot = name.IndexOf('.');
            if (dot > 0)
            {
                var setter = Find(name.Substring(0, dot)).GetMethod("Set" + name.Substring(dot + 1));
                setter.Invoke(null, new[] { o, Convert(value, setter.GetParameters()[1].ParameterType) });
            }
            else if (o.GetType().GetEvent(name) is EventInfo e)
                e.AddEventHandler(o, Delegate.CreateDelegate(e.EventHandlerType, component, (string)value));
            else
            {
                // An unknown attribute throws MissingMemberException here, where Silverlight's
                // parser throws XamlParseException.
                var property = o.GetType().GetProperty(name) ?? throw new MissingMemberException(o.GetType().Name, name);
                property.SetValue(o, Convert(value, property.PropertyType));
            }
        }

        private static object Convert(object value, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (!(value is string s) || type == typeof(string) || type == typeof(object)) return value;
            if (type.IsEnum) return Enum.Parse(type, s);
            var flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            var parse = type.GetMethod("Parse", flags, new[] { typeof(string), typeof(IFormatProvider) });
            return parse != null
                ? parse.Invoke(null, new object[] { s, CultureInfo.InvariantCulture })
                : type.GetMethod("Parse", flags, new[] { typeof(string) }).Invoke(null, new object[] { s });
        }
    }
}
