// A stand-in for the Silverlight plug-in: UIElement and FrameworkElement, with layout, hit testing
// and bindings. It draws nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows
{
    public class UIElement : DependencyObject
    {
        public static readonly DependencyProperty VisibilityProperty =
            DependencyProperty.Register("Visibility", typeof(Visibility), typeof(UIElement), null);

        private UIElement _visualParent;
        private Point _slot;
        private Point _offset;

        public UIElement()
        {
            IsHitTestVisible = true;
        }

        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;

        public Visibility Visibility
        {
            get { return (Visibility)GetValue(VisibilityProperty); }
            set { SetValue(VisibilityProperty, value); }
        }

        public bool IsHitTestVisible { get; set; }
        public Transform RenderTransform { get; set; }
        public Point RenderTransformOrigin { get; set; }
        public Size DesiredSize { get; private set; }

        /// <summary>
        /// The size the last layout gave the element.
        /// </summary>
        internal Size RenderSize { get; private set; }

        internal virtual IEnumerable<UIElement> VisualChildren
        {
            get { return Enumerable.Empty<UIElement>(); }
        }

        /// <summary>
        /// Joining a tree can change the inherited DataContext, so bindings look again.
        /// </summary>
        internal UIElement VisualParent
        {
            get { return _visualParent; }
            set
            {
                _visualParent = value;
                RefreshBindings();
            }
        }

        /// <summary>
        /// Where the element is on the page. A Canvas child stands at its current Canvas.Left/Top,
        /// even when they changed after the last layout.
        /// </summary>
        internal Point PagePosition
        {
            get
            {
                if (_visualParent == null)
                    return _offset;

                Point position = _visualParent.PagePosition;
                position.X += _offset.X;
                position.Y += _offset.Y;
                if (_visualParent is Canvas)
                {
                    position.X += (double)GetValue(Canvas.LeftProperty) - _slot.X;
                    position.Y += (double)GetValue(Canvas.TopProperty) - _slot.Y;
                }
                return position;
            }
        }

        public void Measure(Size availableSize)
        {
            DesiredSize = Visibility == Visibility.Collapsed ? new Size(0, 0) : MeasureCore(availableSize);
        }

        public void Arrange(Rect finalRect)
        {
            _slot = new Point(finalRect.X, finalRect.Y);
            _offset = _slot;
            RenderSize = Visibility == Visibility.Collapsed ? new Size(0, 0) : ArrangeCore(finalRect, ref _offset);
        }

        /// <summary>
        /// Measures and arranges the whole tree from its root, at the root's desired size.
        /// </summary>
        public void UpdateLayout()
        {
            UIElement root = this;
            while (root._visualParent != null)
                root = root._visualParent;

            root.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            root.Arrange(new Rect(new Point(0, 0), new Point(root.DesiredSize.Width, root.DesiredSize.Height)));
        }

        /// <summary>
        /// The visible, hit-testable elements of this subtree, itself included, whose bounds hold
        /// the point (in page coordinates). Render transforms are not applied.
        /// </summary>
        public IEnumerable<UIElement> HitTest(Point point)
        {
            List<UIElement> hits = new List<UIElement>();
            CollectHits(point, hits);
            return hits;
        }

        private void CollectHits(Point point, List<UIElement> hits)
        {
            if (Visibility != Visibility.Visible || !IsHitTestVisible)
                return;

            Point position = PagePosition;
            if (point.X >= position.X && point.X < position.X + RenderSize.Width &&
                point.Y >= position.Y && point.Y < position.Y + RenderSize.Height)
                hits.Add(this);

            foreach (UIElement child in VisualChildren)
                child.CollectHits(point, hits);
        }

        /// <summary>
        /// Makes this element the parent of a new single child in place of the old one.
        /// </summary>
        internal T Adopt<T>(object oldChild, T newChild)
        {
            if (oldChild is UIElement)
                ((UIElement)oldChild).VisualParent = null;
            if (newChild is UIElement)
                ((UIElement)(object)newChild).VisualParent = this;
            return newChild;
        }

        internal virtual Size MeasureCore(Size availableSize)
        {
            return new Size(0, 0);
        }

        /// <summary>
        /// Lays the element out in its slot; offset starts at the slot's corner and ends where the
        /// element itself stands. Returns the element's size.
        /// </summary>
        internal virtual Size ArrangeCore(Rect finalRect, ref Point offset)
        {
            return new Size(finalRect.Width, finalRect.Height);
        }

        internal virtual void RefreshBindings()
        {
            foreach (UIElement child in VisualChildren)
                child.RefreshBindings();
        }

        internal void RaiseKeyDown(Key key)
        {
            if (KeyDown != null)
                KeyDown(this, new KeyEventArgs(key));
        }

        internal void RaiseKeyUp(Key key)
        {
            if (KeyUp != null)
                KeyUp(this, new KeyEventArgs(key));
        }
    }

    public class FrameworkElement : UIElement
    {
        public static readonly DependencyProperty WidthProperty =
            DependencyProperty.Register("Width", typeof(double), typeof(FrameworkElement), new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty HeightProperty =
            DependencyProperty.Register("Height", typeof(double), typeof(FrameworkElement), new PropertyMetadata(double.NaN));

        private readonly Dictionary<DependencyProperty, BindingExpression> _bindings = new Dictionary<DependencyProperty, BindingExpression>();
        private ResourceDictionary _resources;
        private object _dataContext;
        private bool _hasDataContext;

        public event RoutedEventHandler Loaded;

        /// <summary>
        /// Unset, it is NaN and the element takes the size of its content or its slot.
        /// </summary>
        public double Width
        {
            get { return (double)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        public double Height
        {
            get { return (double)GetValue(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }

        public double ActualWidth
        {
            get { return RenderSize.Width; }
        }

        public double ActualHeight
        {
            get { return RenderSize.Height; }
        }

        public Thickness Margin { get; set; }
        public string Name { get; set; }

        public ResourceDictionary Resources
        {
            get { return _resources ?? (_resources = new ResourceDictionary()); }
        }

        /// <summary>
        /// Unset, it is inherited from the parent. A change makes the bindings below look again.
        /// </summary>
        public object DataContext
        {
            get
            {
                if (_hasDataContext)
                    return _dataContext;
                FrameworkElement parent = VisualParent as FrameworkElement;
                return parent == null ? null : parent.DataContext;
            }
            set
            {
                _dataContext = value;
                _hasDataContext = true;
                RefreshBindings();
            }
        }

        /// <summary>
        /// The x:Names of the .xaml loaded into this element.
        /// </summary>
        internal Dictionary<string, object> NameScope { get; set; }

        public void SetBinding(DependencyProperty dp, Binding binding)
        {
            BindingExpression expression = new BindingExpression(this, dp, binding);
            _bindings[dp] = expression;
            expression.Refresh();
        }

        public object FindName(string name)
        {
            object found;
            for (UIElement element = this; element != null; element = element.VisualParent)
            {
                FrameworkElement scope = element as FrameworkElement;
                if (scope != null && scope.NameScope != null && scope.NameScope.TryGetValue(name, out found))
                    return found;
            }
            return null;
        }

        /// <summary>
        /// By default the content gets the whole area and the element is as big as its content.
        /// </summary>
        protected virtual Size MeasureOverride(Size availableSize)
        {
            return MeasureContent(availableSize);
        }

        protected virtual Size ArrangeOverride(Size finalSize)
        {
            return ArrangeContent(finalSize);
        }

        internal Size MeasureContent(Size availableSize)
        {
            Size desired = new Size(0, 0);
            foreach (UIElement child in VisualChildren)
            {
                child.Measure(availableSize);
                desired.Width = Math.Max(desired.Width, child.DesiredSize.Width);
                desired.Height = Math.Max(desired.Height, child.DesiredSize.Height);
            }
            return desired;
        }

        internal Size ArrangeContent(Size finalSize)
        {
            foreach (UIElement child in VisualChildren)
                child.Arrange(new Rect(new Point(0, 0), new Point(finalSize.Width, finalSize.Height)));
            return finalSize;
        }

        /// <summary>
        /// A set Width or Height wins over the content's; the margin is added around it.
        /// </summary>
        internal override Size MeasureCore(Size availableSize)
        {
            Thickness margin = Margin;
            Size inner = new Size(
                double.IsNaN(Width) ? Math.Max(0, availableSize.Width - margin.Left - margin.Right) : Width,
                double.IsNaN(Height) ? Math.Max(0, availableSize.Height - margin.Top - margin.Bottom) : Height);
            Size desired = MeasureOverride(inner);
            return new Size(
                (double.IsNaN(Width) ? desired.Width : Width) + margin.Left + margin.Right,
                (double.IsNaN(Height) ? desired.Height : Height) + margin.Top + margin.Bottom);
        }

        /// <summary>
        /// Without a set Width or Height the element fills its slot, inside its margin.
        /// </summary>
        internal override Size ArrangeCore(Rect finalRect, ref Point offset)
        {
            Thickness margin = Margin;
            offset.X += margin.Left;
            offset.Y += margin.Top;
            Size size = new Size(
                double.IsNaN(Width) ? Math.Max(0, finalRect.Width - margin.Left - margin.Right) : Width,
                double.IsNaN(Height) ? Math.Max(0, finalRect.Height - margin.Top - margin.Bottom) : Height);
            ArrangeOverride(size);
            return size;
        }

        internal override void RefreshBindings()
        {
            foreach (BindingExpression expression in _bindings.Values)
                expression.Refresh();
            base.RefreshBindings();
        }

        internal void RaiseLoaded()
        {
            if (Loaded != null)
                Loaded(this, new RoutedEventArgs());
        }

        /// <summary>
        /// Text has no font here: each character is taken as 7 by 16.
        /// </summary>
        internal static Size MeasureText(string text)
        {
            string[] lines = (text ?? "").Split('\r', '\n');
            return new Size(7 * lines.Max(line => line.Length), 16 * lines.Length);
        }
    }
}
