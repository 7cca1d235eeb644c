/*
 * A stats panel for one tank. Its grid's DataContext is the tank, and it adds a small
 * non-clickable button that reuses the tank button's template and follows TankBrush.
 */
using System.Windows;
using System.Windows.Controls;

namespace Tanks
{
    public partial class UserStats : UserControl
    {
        public UserStats(Tank tanky)
        {
            InitializeComponent();
            gridMain.DataContext = tanky;

            Button deadTank = new Button();
            deadTank.Width = 25;
            deadTank.Height = 25;
            deadTank.Margin = new Thickness(10, 0, 0, 0);
            deadTank.SetBinding(Button.BackgroundProperty, new System.Windows.Data.Binding("TankBrush") { Source = tanky });
            // The tank's buttonTank must already be loaded, since its Template is shared here.
            deadTank.Template = tanky.buttonTank.Template;
            // Keeps the icon display-only, so clicks pass through to the panel.
            deadTank.IsHitTestVisible = false;

            stackPanelGraphic.Children.Add(deadTank);
        }

    }
}
