/*
 * Base class for sprites placed on a Canvas. x and y read and write the Canvas.Left and Canvas.Top
 * attached properties, speed and direction are stored numbers, and IsActive maps to Visible or
 * Collapsed. Bounds combines the position with getWidth and getHeight, which subclasses override,
 * into a Rect.
 */
using System;
using System.Windows.Controls;
using System.Windows;

namespace Tanks
{
    public class SpriteBase : UserControl
    {
        /// <summary>
        /// These values are only stored. Nothing here applies them to x or y, so callers must move
        /// the sprite themselves.
        /// </summary>
        private double _xSpeed;
        private double _ySpeed;
        private double _velocity;
        private double _direction;

        public SpriteBase()
        {
        }

        public virtual double x
        {
            // Canvas.Left defaults to NaN, so x returns NaN until the sprite is positioned.
            get { return (double)GetValue(Canvas.LeftProperty); }
            set { SetValue(Canvas.LeftProperty, value); }
        }
        public virtual double y
        {
            get { return (double)GetValue(Canvas.TopProperty); }
            set { SetValue(Canvas.TopProperty, value); }
        }
        public double XSpeed
        {
            get { return _xSpeed; }
            set { _xSpeed = value; }
        }
        public double YSpeed
        {
            get { return _ySpeed; }
            set { _ySpeed = value; }
        }
        public double Velocity
        {
            get { return _velocity; }
            set { _velocity = value; }
        }
        public double Direction
        {
            get { return _direction; }
            set { _direction = value; }
        }
        public virtual bool IsActive
        {
            // Any state other than Visible, including Hidden, reads as inactive. Setting false
            // collapses the sprite, which also removes it from layout.
            get { return Visibility == Visibility.Visible; }
            set
            {
                if (value)
                    Visibility = Visibility.Visible;
                else
                    Visibility = Visibility.Collapsed;
            }
        }
        public virtual double getWidth
        {
            get { return Width; }
            set { Width = value; }
        }
        public virtual double getHeight
        {
            get { return Height; }
            set { Height = value; }
        }

        /// <summary>
        /// Builds the Rect from its two corners. For example, Left 10, Top 20, width 30 and height
        /// 40 give X 10, Y 20, Width 30 and Height 40.
        /// </summary>
        public Rect Bounds
        {
            get
            {
                double w = getWidth;
                double h = getHeight;

                // Canvas.Left and Canvas.Top must be set first, because their default is NaN.
                Point topLeft = new Point(Convert.ToDouble(GetValue(Canvas.LeftProperty)),
                                          Convert.ToDouble(GetValue(Canvas.TopProperty)));
                Point bottomRight = new Point(Convert.ToDouble(GetValue(Canvas.LeftProperty)) + w,
                                            Convert.ToDouble(GetValue(Canvas.TopProperty)) + h);

                return new Rect(topLeft, bottomRight);
            }
        }
    }
}
