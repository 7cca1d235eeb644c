/*
 * Checks the per-tank stats entries in the wrap panel: the name and health lines follow renames
 * and hits, the dead graphic appears only for a tank out of play, and the icon takes the picked
 * colour. Also checks that the wrap panel lays entries out in rows or in columns.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Xunit;

namespace Tanks.Tests
{
    public class StatsTests
    {
        /// <summary>
        /// Lists the text lines of an entry, name first and health second.
        /// </summary>
        private static string[] Texts(UserStats stats)
        {
            return stats.stacky.Children.OfType<TextBlock>().Select(block => block.Text).ToArray();
        }

        [Fact]
        public void StatsShowEachTanksNameAndHealthAndFollowRenamesAndHits()
        {
            Game game = new Game();
            game.CreateTank(name: "Red", y: "100");
            game.CreateTank(name: "Blue", x: "200", y: "100");
            // The entries are read once here; the later asserts show the same objects are updated
            // in place.
            UserStats[] stats = game.Page.wrapPanelPlayerStats.Children.Cast<UserStats>().ToArray();
            Assert.Equal(new[] { "Red", "100" }, Texts(stats[0]));
            Assert.Equal(new[] { "Blue", "100" }, Texts(stats[1]));

            // Tank 1 is renamed through the tank panel, then tank 0 fires to the right until one
            // hit lands, giving Navy at 95.
            game.Run("select listboxAddEditTanks 1", "type settableInputTankName Navy", "click buttonApplyNewTankSettings",
                "click buttonCloseNewTankControl", "tick", "keydown Space");
            while (game.Tanks[1].CurrentHealth == 100)
                game.Run("tick");
            Assert.Equal(new[] { "Navy", "95" }, Texts(stats[1]));
        }

        [Fact]
        public void TheDeadGraphicShowsOnlyOnceTheTankIsOutAndTheIconTakesThePickedColour()
        {
            Game game = new Game();
            game.CreateTank(y: "100");
            game.CreateTank(health: "5", x: "200", y: "100");
            // The newest tank is still selected in the tank panel, so Blue paints the target;
            // Single also checks that the entry has exactly one other button.
            game.Run("click buttonChooseColor", "click swatchBlue");
            Tank target = game.Tanks[1];
            Button icon = target.UsrStat.stackPanelGraphic.Children.OfType<Button>().Single(button => button != target.UsrStat.buttonDeadGraphic);
            Assert.Equal(Colors.Blue, ((SolidColorBrush)icon.Background).Color);
            Assert.Equal(Visibility.Collapsed, target.UsrStat.buttonDeadGraphic.Visibility);

            game.Run("click buttonCloseNewTankControl", "tick", "keydown Space");
            while (target.IsActive)
                game.Run("tick");
            Assert.Equal(Visibility.Visible, target.UsrStat.buttonDeadGraphic.Visibility);
            Assert.Equal(Visibility.Collapsed, game.Tanks[0].UsrStat.buttonDeadGraphic.Visibility);
        }

        [Fact]
        public void WrapPanelWrapsRowsAtItsWidthAndColumnsAtItsHeight()
        {
            Game game = new Game();
            for (int i = 0; i < 5; i++)
                game.CreateTank();
            WrapPanel panel = game.Page.wrapPanelPlayerStats;
            Point[] Positions() => panel.Children.Select(stats => stats.PagePosition).ToArray();

            // Entries sit 140 apart across and 75 down: four fit in a row starting at y 410, and
            // the fifth wraps to y 485.
            Assert.Equal(new[] { new Point(0, 410), new Point(140, 410), new Point(280, 410), new Point(420, 410), new Point(0, 485) }, Positions());

            panel.Orientation = Orientation.Vertical;
            // The tick lets layout run again after the change; laid out vertically, two entries
            // fill a column before the next starts 140 to the right.
            game.Run("tick");
            Assert.Equal(new[] { new Point(0, 410), new Point(0, 485), new Point(140, 410), new Point(140, 485), new Point(280, 410) }, Positions());

            // Without a set Height, the panel is as tall as its wrapped rows.
            panel.Orientation = Orientation.Horizontal;
            panel.Height = double.NaN;
            game.Run("tick");
            // Two rows of 75 give 150.
            Assert.Equal(150, panel.ActualHeight);
        }
    }
}
