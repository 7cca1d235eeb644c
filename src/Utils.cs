using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

/// <summary>
/// Defines a class that holds some useful utility functions 
/// </summary>
public class Utils
{
    /// <summary>
    /// This function calculates a velocity along and X and Y axis 
    /// </summary>
    /// <param name="Angle">Direction 0-360 degrees</param>
    /// <param name="Velocity">The speed </param>
    /// <param name="XSpeed">The resulting velocity on the x axis</param>
    /// <param name="YSpeed">The resulting velocity on the y axis</param>
    public static void CalculateMovement(
        double Angle,
        double Velocity,
        out double XSpeed,
        out double YSpeed)
    {
        // Convert to Radians
        double DirectionRadians = Angle * (Math.PI / 180);

        // determine velocity
        XSpeed = Velocity * Math.Cos(DirectionRadians);
        // Y follows the sine, so 90 degrees gives positive Y, which points down on screen. For
        // example, angle 90 and velocity 5 give roughly (0, 5).
        YSpeed = Velocity * Math.Sin(DirectionRadians);
    }

    /// <summary>
    /// Function for calculating the angle between 2 given points 
    /// </summary>
    /// <param name="x1">X value of point 1</param>
    /// <param name="y1">Y value of point 1</param>
    /// <param name="x2">X value of point 2</param>
    /// <param name="y2">Y value of point 2</param>
    /// <returns>The angle in degrees between the 2 points</returns>
    public static int CalculateAngleBetween(
        double x1,
        double y1,
        double x2,
        double y2)
    {
        int angle;

        // Convert Radians to Degrees
        double Radians = Math.Atan2(x2 - x1, y2 - y1);
        // 180/PI degrees to a radian, rounded to whole degrees.
        int Degrees = Convert.ToInt32(Radians * (180 / Math.PI));

        // Shift range (-180 - 180 to 0 - 360)
        if (Degrees >= 0 && Degrees <= 90)
        {
            angle = 90 - Degrees;
        }
        else if (Degrees > -180 && Degrees < 0)
        {
            angle = Math.Abs(Degrees) + 90;
        }
        else
        {
            // Only exactly 180 or -180, or 91 to 179, reach this branch. For example, 120 gives
            // 330 and 180 gives 270.
            angle = 180 - Degrees + 270;
        }

        return angle;
    }

    /// <summary>
    /// This function extends checkcollision functionality, it's slower and more general,
    ///                 also if the 2 objects are at common transparent points they won't collide 
    /// </summary>
    /// <param name="control1">The first control Canvas object containing controlElem1</param>
    /// <param name="controlElem1">The UI element within control 1</param>
    /// <param name="control2">The second control Canvas object containing controlElem2</param>
    /// <param name="controlElem2">The UI element within control 2</param>
    /// <returns>True if the 2 elements touch at at least 1 point, else false</returns>
    public static bool CheckBetterCollision(
        FrameworkElement control1,
        FrameworkElement controlElem1,
        FrameworkElement control2,
        FrameworkElement controlElem2)
    {
        // Find intersection of bounds
        Rect bounds = Utils.UserControlBounds(control1);
        Rect bounds2 = Utils.UserControlBounds(control2);
        bounds.Intersect(bounds2);
        
        // Rect.Intersect turns the rect into Rect.Empty when the two do not overlap, so an empty
        // result means no collision is possible.
        if (bounds == Rect.Empty)
        {
            return false;
        }

        bool hitting = false;
        Point p1 = new Point();
        int i;
        // This scans every whole pixel in the overlap and hit-tests it on both controls. The cost
        // grows with the overlap area.
        for (i = Convert.ToInt32(bounds.X); i < Convert.ToInt32(bounds.X + bounds.Width); i++)
        {
            int j;
            for (j = Convert.ToInt32(bounds.Y); j < Convert.ToInt32(bounds.Y + bounds.Height); j++)
            {
                p1.X = i;
                p1.Y = j;
                // Both elements have to be hit at the same point, so overlapping transparent areas
                // do not count as a collision.
                IEnumerable<UIElement> hits1 = control1.HitTest(p1);
                if (hits1.Contains(controlElem1))
                {
                    IEnumerable<UIElement> hits2 = control2.HitTest(p1);
                    if (hits2.Contains(controlElem2))
                    {
                        hitting = true;
                        // The break leaves only the inner loop. The hitting check below then ends
                        // the outer loop too.
                        break;
                    }
                }
            }

            if (hitting)
            {
                break;
            }
        }

        return hitting;
    }

    /// <summary>
    /// Calculates whether there is a intersection between the 2 rectangles formed by each canvas
    /// </summary>
    /// <param name="control1">The first control</param>
    /// <param name="control2">The second control</param>
    /// <returns>True if the 2 rects intersect, else false</returns>
    public static bool CheckCollision(FrameworkElement control1, FrameworkElement control2)
    {
        // Find intersection of bounds
        Rect bounds = Utils.UserControlBounds(control1);
        Rect bounds2 = Utils.UserControlBounds(control2);
        bounds.Intersect(bounds2);

        // If nothing intersects, return false
        if (bounds == Rect.Empty)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Defines a rectangle based on the UI Element the function is taking as a parameter.
    /// </summary>
    /// <param name="control">the UI element</param>
    /// <returns>a rectangle of the UI element's dimensions</returns>
    public static Rect UserControlBounds(FrameworkElement control)
    {
        Point topLeft = new Point(
            Convert.ToDouble(control.GetValue(Canvas.LeftProperty)),
            Convert.ToDouble(control.GetValue(Canvas.TopProperty)));

        // An unset Canvas.Left or Canvas.Top reads as 0. If Width or Height is unset, it is NaN,
        // which makes the rect invalid.
        Point bottomRight = new Point(
            Convert.ToDouble(control.GetValue(Canvas.LeftProperty)) + control.Width,
            Convert.ToDouble(control.GetValue(Canvas.TopProperty))  + control.Height);

        return new Rect(topLeft, bottomRight);
    }
}
