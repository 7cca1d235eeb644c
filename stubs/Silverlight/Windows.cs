// A stand-in for the Silverlight plug-in: the System.Windows classes that src/ uses. It draws nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Markup;

namespace System.Windows
{
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);
    public delegate void StartupEventHandler(object sender, StartupEventArgs e);

    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue)
            : this(defaultValue, null)
        {
        }

        public PropertyMetadata(PropertyChangedCallback propertyChangedCallback)
            : this(null, propertyChangedCallback)
        {
        }

        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
        {
            DefaultValue = defaultValue;
            PropertyChangedCallback = propertyChangedCallback;
        }

        public object DefaultValue { get; private set; }
        public PropertyChangedCallback PropertyChangedCallback { get; private set; }
    }

    public sealed class DependencyProperty
    {
        private DependencyProperty(string name, Type propertyType, PropertyMetadata metadata)
        {
            Name = name;
            PropertyType = propertyType;
            Metadata = metadata;
            // Unset, a property reads its metadata's default, else its type's (0 for a double).
            DefaultValue = metadata != null && metadata.DefaultValue != null ? metadata.DefaultValue
                : propertyType.IsValueType ? Activator.CreateInstance(propertyType) : null;
        }

        internal string Name { get; private set; }
        internal Type PropertyType { get; private set; }
        internal PropertyMetadata Metadata { get; private set; }
        internal object DefaultValue { get; private set; }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            return new DependencyProperty(name, propertyType, typeMetadata);
        }
    }

    public sealed class DependencyPropertyChangedEventArgs
    {
        internal DependencyPropertyChangedEventArgs(object oldValue, object newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; private set; }
        public object NewValue { get; private set; }
    }

    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> _values = new Dictionary<DependencyProperty, object>();

        public object GetValue(DependencyProperty dp)
        {
            object value;
            return _values.TryGetValue(dp, out value) ? value : dp.DefaultValue;
        }

        /// <summary>
        /// Unlike Silverlight, which throws an ArgumentException when a value does not fit the
        /// property's type, this stub stores any value without checking it.
        /// </summary>
        public void SetValue(DependencyProperty dp, object value)
        {
            object oldValue = GetValue(dp);
            _values[dp] = value;
            if (!Equals(oldValue, value) && dp.Metadata != null && dp.Metadata.PropertyChangedCallback != null)
                dp.Metadata.PropertyChangedCallback(this, new DependencyPropertyChangedEventArgs(oldValue, value));
        }
    }

    public struct Point
    {
        public Point(double x, double y)
            : this()
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }

    public struct Size
    {
        public Size(double width, double height)
            : this()
        {
            Width = width;
            Height = height;
        }

        public double Width { get; set; }
        public double Height { get; set; }
    }

    public struct Thickness
    {
        public Thickness(double uniformLength)
            : this(uniformLength, uniformLength, uniformLength, uniformLength)
        {
        }

        public Thickness(double left, double top, double right, double bottom)
            : this()
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
    }

    public struct Rect
    {
        /// <summary>
        /// The rect that holds no point: what Intersect leaves when two rects don't meet.
        /// </summary>
        public static readonly Rect Empty = new Rect
        {
            X = double.PositiveInfinity,
            Y = double.PositiveInfinity,
            Width = double.NegativeInfinity,
            Height = double.NegativeInfinity
        };

        public Rect(Point point1, Point point2)
            : this()
        {
            X = Math.Min(point1.X, point2.X);
            Y = Math.Min(point1.Y, point2.Y);
            Width = Math.Abs(point2.X - point1.X);
            Height = Math.Abs(point2.Y - point1.Y);
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }

        /// <summary>
        /// Becomes the overlap of the two rects; rects that only touch meet in a line.
        /// </summary>
        public void Intersect(Rect rect)
        {
            double left = Math.Max(X, rect.X);
            double top = Math.Max(Y, rect.Y);
            double right = Math.Min(X + Width, rect.X + rect.Width);
            double bottom = Math.Min(Y + Height, rect.Y + rect.Height);

            if (right >= left && bottom >= top)
                this = new Rect(new Point(left, top), new Point(right, bottom));
            else
                this = Empty;
        }

        public static bool operator ==(Rect rect1, Rect rect2)
        {
            return rect1.X == rect2.X && rect1.Y == rect2.Y && rect1.Width == rect2.Width && rect1.Height == rect2.Height;
        }

        public static bool operator !=(Rect rect1, Rect rect2)
        {
            return !(rect1 == rect2);
        }

        public override bool Equals(object o)
        {
            return o is Rect && this == (Rect)o;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(X, Y, Width, Height);
        }
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public sealed class StartupEventArgs : EventArgs
    {
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex, bool handled)
        {
            ExceptionObject = ex;
            Handled = handled;
        }

        public Exception ExceptionObject { get; set; }
        public bool Handled { get; set; }
    }

    public class ResourceDictionary : Dictionary<object, object>
    {
    }

    public class Application
    {
        private UIElement _rootVisual;

        public Application()
        {
            Current = this;
            Resources = new ResourceDictionary();
        }

        public static Application Current { get; private set; }

        public event StartupEventHandler Startup;
        public event EventHandler Exit;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public ResourceDictionary Resources { get; private set; }

        /// <summary>
        /// The plug-in shows this element; it can be set only once.
        /// </summary>
        public UIElement RootVisual
        {
            get { return _rootVisual; }
            set
            {
                if (_rootVisual != null)
                    throw new InvalidOperationException("RootVisual can be set only once.");
                _rootVisual = value;
            }
        }

        /// <summary>
        /// Loads the .xaml embedded as "/Assembly;component/path" into the component.
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string location = resourceLocator.OriginalString;
            int split = location.IndexOf(";component/", StringComparison.Ordinal);
            string assemblyName = location.Substring(1, split - 1);
            string resourceName = location.Substring(split + ";component/".Length);

            Assembly assembly = component.GetType().Assembly;
            if (assembly.GetName().Name != assemblyName)
                assembly = Assembly.Load(assemblyName);

            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                    throw new IOException("No resource " + resourceName + " in " + assemblyName + ".");
                using (StreamReader reader = new StreamReader(stream))
                    XamlLoader.Load(component, reader.ReadToEnd());
            }
        }

        /// <summary>
        /// Silverlight raises Startup itself once the plug-in has loaded the application. In this
        /// stub the event fires only when something calls RaiseStartup, and the same holds for Exit
        /// and UnhandledException below.
        /// </summary>
        internal void RaiseStartup()
        {
            if (Startup != null)
                Startup(this, new StartupEventArgs());
        }

        internal void RaiseExit()
        {
            if (Exit != null)
                Exit(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns whether a handler set Handled.
        /// </summary>
        internal bool RaiseUnhandledException(Exception ex)
        {
            ApplicationUnhandledExceptionEventArgs args = new ApplicationUnhandledExceptionEventArgs(ex, false);
            if (UnhandledException != null)
                UnhandledException(this, args);
            return args.Handled;
        }
    }
}
