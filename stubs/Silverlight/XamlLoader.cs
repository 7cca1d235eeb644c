// A stand-in for the Silverlight plug-in: loads a .xaml into its instance, as InitializeComponent
// asks. It draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Xml.Linq;

namespace System.Windows.Markup
{
    /// <summary>
    /// Names the property that an element's child elements go into.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    internal sealed class XamlLoader
    {
        private static readonly XNamespace Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private static readonly XNamespace Xaml = "http://schemas.microsoft.com/winfx/2006/xaml";
        private static readonly Dictionary<string, Type> PresentationTypes = typeof(XamlLoader).Assembly.GetExportedTypes()
            .Where(type => type.Namespace.StartsWith("System.Windows", StringComparison.Ordinal))
            .ToDictionary(type => type.Name);

        private readonly object _component;
        private readonly Dictionary<string, object> _names = new Dictionary<string, object>();
        private readonly List<object> _scopes = new List<object>();

        private XamlLoader(object component)
        {
            _component = component;
        }

        /// <summary>
        /// The root element's attributes and children go into the component itself; its events
        /// are wired to the component's handlers, and its x:Names become its name scope.
        /// </summary>
        internal static void Load(object component, string xaml)
        {
            XamlLoader loader = new XamlLoader(component);
            loader.Populate(component, XElement.Parse(xaml));
            if (component is FrameworkElement)
                ((FrameworkElement)component).NameScope = loader._names;
        }

        private object Create(XElement element)
        {
            object instance = Activator.CreateInstance(ResolveType(element.Name));
            // A ControlTemplate's attributes and child elements are skipped, so nothing inside a
            // template is built or checked. Silverlight keeps a template's content and builds it
            // for each control the template is applied to.
            if (!(instance is ControlTemplate))
                Populate(instance, element);
            return instance;
        }

        private void Populate(object instance, XElement element)
        {
            _scopes.Add(instance);
            foreach (XAttribute attribute in element.Attributes())
                SetAttribute(instance, attribute);

            foreach (XElement child in element.Elements())
            {
                if (child.Name.LocalName.Contains('.'))
                    SetPropertyElement(instance, child);
                else
                    AddContent(instance, Create(child));
            }
            _scopes.RemoveAt(_scopes.Count - 1);
        }

        private void SetAttribute(object instance, XAttribute attribute)
        {
            string name = attribute.Name.LocalName;
            if (attribute.IsNamespaceDeclaration)
                return;
            if (attribute.Name.Namespace == Xaml)
            {
                // x:Class names the code-behind and x:Key is read by the dictionary.
                if (name == "Name")
                {
                    _names[attribute.Value] = instance;
                    if (instance is FrameworkElement)
                        ((FrameworkElement)instance).Name = attribute.Value;
                }
                return;
            }

            int dot = name.IndexOf('.');
            if (dot > 0)
            {
                // An attached property, such as Canvas.Left.
                XNamespace ownerNamespace = attribute.Name.Namespace == XNamespace.None ? Presentation : attribute.Name.Namespace;
                DependencyProperty attached = FindDependencyProperty(ResolveType(ownerNamespace + name.Substring(0, dot)), name.Substring(dot + 1));
                ((DependencyObject)instance).SetValue(attached, ConvertValue(attribute.Value, attached.PropertyType));
                return;
            }

            EventInfo eventInfo = instance.GetType().GetEvent(name);
            if (eventInfo != null)
            {
                MethodInfo handler = _component.GetType().GetMethod(attribute.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (handler == null)
                    throw new XamlParseException("No handler " + attribute.Value + " for " + name + ".");
                eventInfo.AddEventHandler(instance, Delegate.CreateDelegate(eventInfo.EventHandlerType, _component, handler));
                return;
            }

            PropertyInfo property = instance.GetType().GetProperty(name);
            if (property == null)
                throw new XamlParseException(instance.GetType().Name + " has no property " + name + ".");

            object value = attribute.Value.StartsWith("{", StringComparison.Ordinal)
                ? ProvideValue(attribute.Value)
                : ConvertValue(attribute.Value, property.PropertyType);
            if (value is Binding)
                ((FrameworkElement)instance).SetBinding(FindDependencyProperty(instance.GetType(), name), (Binding)value);
            else
                property.SetValue(instance, value);
        }

        /// <summary>
        /// Type.Property: a dictionary property takes each child under its x:Key, any other the
        /// one child.
        /// </summary>
        private void SetPropertyElement(object instance, XElement element)
        {
            string name = element.Name.LocalName.Substring(element.Name.LocalName.IndexOf('.') + 1);
            PropertyInfo property = instance.GetType().GetProperty(name);
            if (property == null)
                throw new XamlParseException(instance.GetType().Name + " has no property " + name + ".");

            ResourceDictionary dictionary = property.GetValue(instance) as ResourceDictionary;
            foreach (XElement child in element.Elements())
            {
                if (dictionary != null)
                    dictionary[(string)child.Attribute(Xaml + "Key")] = Create(child);
                else
                    property.SetValue(instance, Create(child));
            }
        }

        private static void AddContent(object instance, object child)
        {
            ContentPropertyAttribute content = instance.GetType().GetCustomAttribute<ContentPropertyAttribute>(true);
            if (content == null)
                throw new XamlParseException(instance.GetType().Name + " takes no content.");

            PropertyInfo property = instance.GetType().GetProperty(content.Name);
            IList list = property.GetValue(instance) as IList;
            if (list != null)
                list.Add(child);
            else
                property.SetValue(instance, child);
        }

        /// <summary>
        /// {Binding}, {Binding Path, Converter={StaticResource key}} and {StaticResource key}.
        /// </summary>
        private object ProvideValue(string text)
        {
            string body = text.Substring(1, text.Length - 2).Trim();
            int space = body.IndexOf(' ');
            string kind = space < 0 ? body : body.Substring(0, space);
            string arguments = space < 0 ? "" : body.Substring(space + 1);

            // Only StaticResource and Binding are understood. Silverlight also knows
            // TemplateBinding, which this stub rejects as an unknown markup extension.
            if (kind == "StaticResource")
                return FindResource(arguments.Trim());
            if (kind != "Binding")
                throw new XamlParseException("Unknown markup extension " + kind + ".");

            Binding binding = new Binding();
            foreach (string argument in SplitArguments(arguments))
            {
                int equals = argument.IndexOf('=');
                string key = equals < 0 ? "Path" : argument.Substring(0, equals).Trim();
                string value = argument.Substring(equals + 1).Trim();
                // Of a binding's settings only Path and Converter are read. Any other, such as
                // Mode or ElementName, throws here, though Silverlight accepts it.
                if (key == "Path")
                    binding.Path = new PropertyPath(value);
                else if (key == "Converter")
                    binding.Converter = (IValueConverter)ProvideValue(value);
                else
                    throw new XamlParseException("Binding has no " + key + ".");
            }
            return binding;
        }

        private static IEnumerable<string> SplitArguments(string arguments)
        {
            int depth = 0;
            int start = 0;
            for (int i = 0; i <= arguments.Length; i++)
            {
                if (i == arguments.Length || (arguments[i] == ',' && depth == 0))
                {
                    if (arguments.Substring(start, i - start).Trim().Length > 0)
                        yield return arguments.Substring(start, i - start);
                    start = i + 1;
                }
                else if (arguments[i] == '{')
                    depth++;
                else if (arguments[i] == '}')
                    depth--;
            }
        }

        /// <summary>
        /// The nearest resources of the elements being loaded, then the application's.
        /// </summary>
        private object FindResource(string key)
        {
            for (int i = _scopes.Count - 1; i >= 0; i--)
            {
                FrameworkElement element = _scopes[i] as FrameworkElement;
                if (element != null && element.Resources.ContainsKey(key))
                    return element.Resources[key];
            }
            if (Application.Current != null && Application.Current.Resources.ContainsKey(key))
                return Application.Current.Resources[key];
            throw new XamlParseException("No resource " + key + ".");
        }

        private Type ResolveType(XName name)
        {
            Type type;
            if (name.Namespace == Presentation)
            {
                if (PresentationTypes.TryGetValue(name.LocalName, out type))
                    return type;
                throw new XamlParseException("Unknown element " + name.LocalName + ".");
            }

            // clr-namespace:Namespace, or clr-namespace:Namespace;assembly=Assembly
            string[] parts = name.NamespaceName.Split(';');
            string clrNamespace = parts[0].Substring("clr-namespace:".Length);
            Assembly assembly = parts.Length > 1 ? Assembly.Load(parts[1].Substring("assembly=".Length)) : _component.GetType().Assembly;
            type = assembly.GetType(clrNamespace + "." + name.LocalName);
            if (type == null)
                throw new XamlParseException("Unknown element " + name + ".");
            return type;
        }

        private static DependencyProperty FindDependencyProperty(Type type, string name)
        {
            FieldInfo field = type.GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
            if (field == null)
                throw new XamlParseException(type.Name + " has no dependency property " + name + ".");
            return (DependencyProperty)field.GetValue(null);
        }

        /// <summary>
        /// An attribute's text as the property's type: numbers, enums, colours and brushes by name
        /// or #hex, Thickness and Point.
        /// </summary>
        private static object ConvertValue(string text, Type type)
        {
            if (type == typeof(string) || type == typeof(object))
                return text;
            if (type.IsEnum)
                return Enum.Parse(type, text, true);
            if (type == typeof(double) && text == "Auto")
                return double.NaN;
            if (type == typeof(Color))
                return ParseColor(text);
            if (type == typeof(Brush))
                return new SolidColorBrush(ParseColor(text));

            double[] numbers = text.Split(',', ' ').Where(part => part.Length > 0)
                .Select(part => double.Parse(part, CultureInfo.InvariantCulture)).ToArray();
            if (type == typeof(Point))
                return new Point(numbers[0], numbers[1]);
            if (type == typeof(Thickness))
                return numbers.Length == 1 ? new Thickness(numbers[0])
                    : numbers.Length == 2 ? new Thickness(numbers[0], numbers[1], numbers[0], numbers[1])
                    : new Thickness(numbers[0], numbers[1], numbers[2], numbers[3]);
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        private static Color ParseColor(string text)
        {
            if (!text.StartsWith("#", StringComparison.Ordinal))
            {
                PropertyInfo named = typeof(Colors).GetProperty(text);
                if (named == null)
                    throw new XamlParseException("Unknown colour " + text + ".");
                return (Color)named.GetValue(null);
            }

            uint argb = uint.Parse(text.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            if (text.Length == 7)
                argb |= 0xFF000000;
            return Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
        }
    }

    public class XamlParseException : Exception
    {
        public XamlParseException(string message)
            : base(message)
        {
        }
    }
}
