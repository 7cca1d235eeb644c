// A small working replacement for the SilverlightColorPicker control, which can't be had here: a row
// of colour swatches, each a button named swatch<Colour>.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SilverlightColorPicker
{
    public class ColorPicker : UserControl
    {
        public delegate void ColorSelectedHandler(Color c);

        public ColorPicker()
        {
            StackPanel swatches = new StackPanel { Orientation = Orientation.Horizontal };
            AddSwatch(swatches, "Red", Colors.Red);
            AddSwatch(swatches, "Orange", Colors.Orange);
            AddSwatch(swatches, "Yellow", Colors.Yellow);
            AddSwatch(swatches, "Green", Colors.Green);
            AddSwatch(swatches, "Blue", Colors.Blue);
            AddSwatch(swatches, "Black", Colors.Black);
            Content = swatches;
        }

        /// <summary>
        /// Raised with the swatch's colour when one is clicked.
        /// </summary>
        public event ColorSelectedHandler ColorSelected;

        private void AddSwatch(StackPanel swatches, string name, Color color)
        {
            Button swatch = new Button { Name = "swatch" + name, Width = 20, Height = 20, Background = new SolidColorBrush(color) };
            swatch.Click += delegate
            {
                if (ColorSelected != null)
                    ColorSelected(color);
            };
            swatches.Children.Add(swatch);
        }
    }
}
