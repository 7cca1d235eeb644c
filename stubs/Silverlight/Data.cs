// A stand-in for the Silverlight plug-in: the System.Windows.Data classes that src/ uses. It draws
// nothing.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace System.Windows.Data
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public sealed class PropertyPath
    {
        public PropertyPath(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }

    public class Binding
    {
        public Binding()
        {
        }

        public Binding(string path)
        {
            Path = new PropertyPath(path);
        }

        public PropertyPath Path { get; set; }
        public object Source { get; set; }
        public IValueConverter Converter { get; set; }
    }

    /// <summary>
    /// Keeps one target property at its source's value: the Binding's Source, else the target's
    /// DataContext, and the one property that the Path names (none: the source itself).
    /// </summary>
    internal sealed class BindingExpression
    {
        private readonly FrameworkElement _target;
        private readonly DependencyProperty _property;
        private readonly Binding _binding;
        private INotifyPropertyChanged _observed;

        internal BindingExpression(FrameworkElement target, DependencyProperty property, Binding binding)
        {
            _target = target;
            _property = property;
            _binding = binding;
        }

        private string PathName
        {
            get { return _binding.Path == null || _binding.Path.Path == "." ? "" : _binding.Path.Path; }
        }

        /// <summary>
        /// Without a source, or with a path that the source lacks, the target reads its default.
        /// </summary>
        internal void Refresh()
        {
            object source = _binding.Source ?? _target.DataContext;
            Observe(PathName.Length == 0 ? null : source as INotifyPropertyChanged);

            // The whole path is taken as one property name, so a dotted path finds nothing and
            // leaves the default; Silverlight walks each step of the path.
            PropertyInfo property = source == null || PathName.Length == 0 ? null : source.GetType().GetProperty(PathName);
            object value = _property.DefaultValue;
            if (source != null && (PathName.Length == 0 || property != null))
            {
                value = property == null ? source : property.GetValue(source);
                if (_binding.Converter != null)
                    value = _binding.Converter.Convert(value, _property.PropertyType, null, CultureInfo.CurrentCulture);
                if (_property.PropertyType == typeof(string) && value != null)
                    value = value.ToString();
            }
            _target.SetValue(_property, value);
        }

        private void Observe(INotifyPropertyChanged source)
        {
            if (source == _observed)
                return;
            if (_observed != null)
                _observed.PropertyChanged -= OnSourcePropertyChanged;
            _observed = source;
            if (_observed != null)
                _observed.PropertyChanged += OnSourcePropertyChanged;
        }

        private void OnSourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == PathName)
                Refresh();
        }
    }
}
