/*
 * A bullet sprite that exposes its XAML shell path and fixed damage, speed and fire-pause values
 * of 5 each. The constructor copies the speed into the inherited Velocity.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace Tanks
{
    public partial class BulletFire : SpriteBase
    {
        private const double bulletDamage = 5;
        private const double velocity = 5;
        private const int firePauser = 5;

        public BulletFire()
        {
            InitializeComponent();
            // Velocity lives on SpriteBase, so the shared movement value starts at 5. The other
            // two constants are only readable through their properties.
            Velocity = velocity;
        }

        public Path BulletShell
        {
            get { return pathShell; }
        }
        public double BulletDamage
        {
            get { return bulletDamage; }
        }
        public int FirePauser
        {
            get { return firePauser; }
        }
        public override double getWidth
        {
            // Width is NaN until it is set explicitly, so the Bounds rectangle has no real size
            // before then.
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
