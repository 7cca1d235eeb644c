/*
 * A fixed block sprite that exposes its XAML rectangle and reports its own Width and Height as its
 * size, which SpriteBase.Bounds reads.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace Tanks
{
    public partial class SolidBlock : SpriteBase
    {
        public SolidBlock()
        {
            InitializeComponent();
        }

        public Rectangle RectangleSolidBlock
        {
            get { return rectangleSolidBlock; }
        }
        public override double getWidth
        {
            // FrameworkElement.Width defaults to NaN, so the block needs an explicit size for
            // Bounds to be meaningful.
            get { return Width; }
            set { Width = value; }
        }
        public override double getHeight
        {
            get { return Height; }
            set { Height = value; }
        }
    }
}
