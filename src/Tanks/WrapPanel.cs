using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows;


namespace Tanks
{
    /// <summary>
    /// Lays children out in rows (horizontal) or columns (vertical). It starts a new row or column
    /// when the next child would not fit.
    /// </summary>
    public class WrapPanel : Panel
    {
        public static readonly DependencyProperty OrientationProperty =
        DependencyProperty.Register("Orientation", typeof(Orientation), typeof(WrapPanel), null);

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(WrapPanel.OrientationProperty); }
            set { SetValue(WrapPanel.OrientationProperty, value); }
        }

        public WrapPanel()
        {
            Orientation = Orientation.Horizontal;
        }

        /// <summary>
        /// Each child is measured against the full available size, so its DesiredSize is its
        /// natural size within the panel. The panel asks for the area its rows (or columns) take
        /// when they wrap as ArrangeOverride wraps them.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            bool horizontal = this.Orientation == Orientation.Horizontal;
            // The current row (or column): its length along the orientation, its breadth across it.
            double lineLength = 0, lineBreadth = 0, longestLine = 0, linesBreadth = 0;
            int i = 0;

            foreach (UIElement child in Children)
            {
                child.Measure(new Size(availableSize.Width, availableSize.Height));

                double length = horizontal ? child.DesiredSize.Width : child.DesiredSize.Height;
                if (i > 0 && lineLength + length > (horizontal ? availableSize.Width : availableSize.Height))
                {
                    linesBreadth += lineBreadth;
                    lineLength = 0;
                    lineBreadth = 0;
                }
                lineLength += length;
                lineBreadth = Math.Max(lineBreadth, horizontal ? child.DesiredSize.Height : child.DesiredSize.Width);
                longestLine = Math.Max(longestLine, lineLength);
                i++;
            }
            linesBreadth += lineBreadth;
            return horizontal ? new Size(longestLine, linesBreadth) : new Size(linesBreadth, longestLine);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            Point nextPosition = new Point(0, 0);
            int i = 0;

            //For horizontal orientation
            if (this.Orientation == Orientation.Horizontal)
            {
                // Height of the tallest child in the current row. The next row starts below it,
                // and it resets at each wrap.
                double tallestChild = 0;

                foreach (UIElement child in Children)
                {
                    child.Arrange(new Rect(nextPosition,
                                       new Point(nextPosition.X + child.DesiredSize.Width,
                                              nextPosition.Y + child.DesiredSize.Height)));

                    if (child.DesiredSize.Height > tallestChild)
                        tallestChild = child.DesiredSize.Height;

                    nextPosition.X += child.DesiredSize.Width;

                    // Is there room for another child? 
                    if (i + 1 < Children.Count)
                        if (nextPosition.X + Children[i + 1].DesiredSize.Width > finalSize.Width)
                        {
                            nextPosition.X = 0;
                            nextPosition.Y += tallestChild;
                            tallestChild = 0;
                        }

                    i++;
                }
            }
            //For the vertical orientation.
            else
            {
                // Width of the widest child in the current column. The next column starts to its
                // right, and it resets at each wrap.
                double widestChild = 0;

                foreach (UIElement child in Children)
                {
                    child.Arrange(new Rect(nextPosition,
                                       new Point(nextPosition.X + child.DesiredSize.Width,
                                              nextPosition.Y + child.DesiredSize.Height)));

                    if (child.DesiredSize.Width > widestChild)
                        widestChild = child.DesiredSize.Width;

                    nextPosition.Y += child.DesiredSize.Height;

                    // Is there room for another child? 
                    if (i + 1 < Children.Count)
                        if (nextPosition.Y + Children[i + 1].DesiredSize.Height > finalSize.Height)
                        {
                            nextPosition.Y = 0;
                            nextPosition.X += widestChild;
                            widestChild = 0;
                        }

                    i++;
                }
            }
            return base.ArrangeOverride(finalSize);
        }
    }
}
