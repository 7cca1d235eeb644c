// A stand-in for the Silverlight plug-in: the System.Windows.Controls classes that src/ uses. It
// draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Windows.Markup;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    /// <summary>
    /// Vertical is listed first here, so it is 0 and the default of an unset
    /// StackPanel.Orientation; in Silverlight Horizontal is 0, and StackPanel itself makes Vertical
    /// its default.
    /// </summary>
    public enum Orientation
    {
        Vertical,
        Horizontal
    }

    /// <summary>
    /// Empty in this stub: Silverlight's SelectionChangedEventArgs carries AddedItems and
    /// RemovedItems, and handlers here must read SelectedItem instead.
    /// </summary>
    public class SelectionChangedEventArgs : RoutedEventArgs
    {
    }

    /// <summary>
    /// Kept as written and never built: the stand-in draws nothing.
    /// </summary>
    public class ControlTemplate
    {
    }

    /// <summary>
    /// A panel's children; each one's parent is the panel while it is in the collection.
    /// </summary>
    public sealed class UIElementCollection : Collection<UIElement>
    {
        private readonly UIElement _owner;

        internal UIElementCollection(UIElement owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// No check that the item already has a parent: it is taken from its old parent without
        /// leaving that collection, where Silverlight throws InvalidOperationException.
        /// </summary>
        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, item);
            item.VisualParent = _owner;
        }

        protected override void SetItem(int index, UIElement item)
        {
            this[index].VisualParent = null;
            base.SetItem(index, item);
            item.VisualParent = _owner;
        }

        protected override void RemoveItem(int index)
        {
            this[index].VisualParent = null;
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (UIElement item in this)
                item.VisualParent = null;
            base.ClearItems();
        }
    }

    public class Control : FrameworkElement
    {
        public static readonly DependencyProperty BackgroundProperty =
            DependencyProperty.Register("Background", typeof(Brush), typeof(Control), null);

        public Brush Background
        {
            get { return (Brush)GetValue(BackgroundProperty); }
            set { SetValue(BackgroundProperty, value); }
        }

        public ControlTemplate Template { get; set; }

        /// <summary>
        /// Always true and moves no focus; Silverlight's Focus returns false when the control
        /// cannot take focus.
        /// </summary>
        public bool Focus()
        {
            return true;
        }
    }

    [ContentProperty("Content")]
    public class UserControl : Control
    {
        private UIElement _content;

        public UIElement Content
        {
            get { return _content; }
            set { _content = Adopt(_content, value); }
        }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return _content == null ? base.VisualChildren : new[] { _content }; }
        }
    }

    [ContentProperty("Content")]
    public class Button : Control
    {
        private object _content;

        public event RoutedEventHandler Click;

        public object Content
        {
            get { return _content; }
            set { _content = Adopt(_content, value); }
        }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return _content is UIElement ? new[] { (UIElement)_content } : base.VisualChildren; }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            return _content is UIElement || _content == null ? base.MeasureOverride(availableSize) : MeasureText(_content.ToString());
        }

        internal void RaiseClick()
        {
            if (Click != null)
                Click(this, new RoutedEventArgs());
        }
    }

    public class TextBlock : FrameworkElement
    {
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(TextBlock), new PropertyMetadata(""));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            return MeasureText(Text);
        }
    }

    public class TextBox : Control
    {
        private string _text = "";

        /// <summary>
        /// A plain field in this stub, with no TextProperty to bind to; in Silverlight TextBox.Text
        /// is a dependency property.
        /// </summary>
        public string Text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            return MeasureText(_text);
        }
    }

    /// <summary>
    /// Holds its ItemsSource's items, following an ObservableCollection; the selected item stays
    /// selected until it leaves the list.
    /// </summary>
    public class ListBox : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(ListBox), new PropertyMetadata(OnItemsSourceChanged));

        private readonly List<object> _items = new List<object>();
        private readonly ItemCollection _itemCollection;
        private int _selectedIndex = -1;

        public ListBox()
        {
            _itemCollection = new ItemCollection(_items);
        }

        public event SelectionChangedEventHandler SelectionChanged;

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public ItemCollection Items
        {
            get { return _itemCollection; }
        }

        public string DisplayMemberPath { get; set; }

        public object SelectedItem
        {
            get { return _selectedIndex < 0 ? null : _items[_selectedIndex]; }
            set { SelectedIndex = _items.IndexOf(value); }
        }

        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                if (value < -1 || value >= _items.Count)
                    throw new ArgumentOutOfRangeException("value", value, "The list has " + _items.Count + " items.");
                if (value == _selectedIndex)
                    return;
                _selectedIndex = value;
                RaiseSelectionChanged();
            }
        }

        /// <summary>
        /// An item as the list shows it: its DisplayMemberPath property, else the item itself.
        /// </summary>
        internal string DisplayText(object item)
        {
            // Only a single property name is looked up, so a dotted path finds nothing and the
            // item itself is shown; Silverlight follows DisplayMemberPath as a property path.
            PropertyInfo property = string.IsNullOrEmpty(DisplayMemberPath) ? null : item.GetType().GetProperty(DisplayMemberPath);
            object shown = property == null ? item : property.GetValue(item);
            return Convert.ToString(shown);
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            return MeasureText(string.Join("\n", _items.Select(DisplayText)));
        }

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ListBox listBox = (ListBox)d;
            if (e.OldValue is INotifyCollectionChanged)
                ((INotifyCollectionChanged)e.OldValue).CollectionChanged -= listBox.OnCollectionChanged;
            if (e.NewValue is INotifyCollectionChanged)
                ((INotifyCollectionChanged)e.NewValue).CollectionChanged += listBox.OnCollectionChanged;
            listBox.Reload();
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Reload();
        }

        private void Reload()
        {
            object selected = SelectedItem;
            _items.Clear();
            if (ItemsSource != null)
                _items.AddRange(ItemsSource.Cast<object>());

            _selectedIndex = _items.IndexOf(selected);
            if (selected != null && _selectedIndex < 0)
                RaiseSelectionChanged();
        }

        private void RaiseSelectionChanged()
        {
            if (SelectionChanged != null)
                SelectionChanged(this, new SelectionChangedEventArgs());
        }
    }

    /// <summary>
    /// Read-only in this stub, so Add throws NotSupportedException; Silverlight's ItemCollection
    /// takes added items while ItemsSource is null.
    /// </summary>
    public sealed class ItemCollection : ReadOnlyCollection<object>
    {
        internal ItemCollection(IList<object> items)
            : base(items)
        {
        }
    }

    [ContentProperty("Child")]
    public class Border : FrameworkElement
    {
        private UIElement _child;

        public Brush Background { get; set; }

        public UIElement Child
        {
            get { return _child; }
            set { _child = Adopt(_child, value); }
        }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return _child == null ? base.VisualChildren : new[] { _child }; }
        }
    }

    [ContentProperty("Children")]
    public abstract class Panel : FrameworkElement
    {
        private readonly UIElementCollection _children;

        protected Panel()
        {
            _children = new UIElementCollection(this);
        }

        public UIElementCollection Children
        {
            get { return _children; }
        }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return _children; }
        }

        /// <summary>
        /// A panel lays its children out itself; the base asks no space and places nothing.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            return new Size(0, 0);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            return finalSize;
        }
    }

    /// <summary>
    /// Each child at its Canvas.Left and Canvas.Top, at its desired size.
    /// </summary>
    public class Canvas : Panel
    {
        public static readonly DependencyProperty LeftProperty =
            DependencyProperty.Register("Left", typeof(double), typeof(Canvas), null);
        public static readonly DependencyProperty TopProperty =
            DependencyProperty.Register("Top", typeof(double), typeof(Canvas), null);

        public static void SetLeft(UIElement element, double length)
        {
            element.SetValue(LeftProperty, length);
        }

        public static void SetTop(UIElement element, double length)
        {
            element.SetValue(TopProperty, length);
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            foreach (UIElement child in Children)
                child.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            return new Size(0, 0);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (UIElement child in Children)
            {
                Point topLeft = new Point((double)child.GetValue(LeftProperty), (double)child.GetValue(TopProperty));
                child.Arrange(new Rect(topLeft, new Point(topLeft.X + child.DesiredSize.Width, topLeft.Y + child.DesiredSize.Height)));
            }
            return finalSize;
        }
    }

    /// <summary>
    /// Every child gets the whole area.
    /// </summary>
    public class Grid : Panel
    {
        protected override Size MeasureOverride(Size availableSize)
        {
            return MeasureContent(availableSize);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            return ArrangeContent(finalSize);
        }
    }

    public class StackPanel : Panel
    {
        public Orientation Orientation { get; set; }

        protected override Size MeasureOverride(Size availableSize)
        {
            bool vertical = Orientation == Orientation.Vertical;
            Size desired = new Size(0, 0);
            foreach (UIElement child in Children)
            {
                child.Measure(vertical ? new Size(availableSize.Width, double.PositiveInfinity) : new Size(double.PositiveInfinity, availableSize.Height));
                if (vertical)
                {
                    desired.Width = Math.Max(desired.Width, child.DesiredSize.Width);
                    desired.Height += child.DesiredSize.Height;
                }
                else
                {
                    desired.Width += child.DesiredSize.Width;
                    desired.Height = Math.Max(desired.Height, child.DesiredSize.Height);
                }
            }
            return desired;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            bool vertical = Orientation == Orientation.Vertical;
            Point next = new Point(0, 0);
            foreach (UIElement child in Children)
            {
                Size size = vertical ? new Size(finalSize.Width, child.DesiredSize.Height) : new Size(child.DesiredSize.Width, finalSize.Height);
                child.Arrange(new Rect(next, new Point(next.X + size.Width, next.Y + size.Height)));
                if (vertical)
                    next.Y += size.Height;
                else
                    next.X += size.Width;
            }
            return finalSize;
        }
    }
}
