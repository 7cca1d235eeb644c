/*
 * Checks the tank panel: opening and closing, creating tanks from the fields or their defaults,
 * per-field parse errors, editing and removing the selected tank, and painting it with a picked
 * colour. A created tank shows up in both list boxes, the stats panel and the main canvas, and the
 * current-value lines follow the selected tank.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Xunit;

namespace Tanks.Tests
{
    public class TankPanelTests
    {
        /// <summary>
        /// Order: name, bullets, maximum health, x offset, y offset, angle speed.
        /// </summary>
        private static string[] CurrentValues(Page page)
        {
            return Game.CurrentValues(page.settableInputTankName, page.settableInputNumBullets, page.settableInputMaxHealth,
                page.settableInputXOffset, page.settableInputYOffset, page.settableInputAngleSpeed);
        }

        [Fact]
        public void AddTankOpensThePanelAndCloseHidesIt()
        {
            Game game = new Game();
            Assert.Equal(Visibility.Collapsed, game.Page.borderCreateNewTank.Visibility);

            game.Run("click buttonAddTank");
            Assert.Equal(Visibility.Visible, game.Page.borderCreateNewTank.Visibility);
            Assert.Equal(Visibility.Visible, game.Page.buttonCreateNewTank.Visibility);

            game.Run("click buttonCloseNewTankControl");
            Assert.Equal(Visibility.Collapsed, game.Page.borderCreateNewTank.Visibility);
            // With the panel hidden, the host refuses the Create click and answers with text that
            // starts with error:.
            Assert.StartsWith("error:", game.Host.Execute("click buttonCreateNewTank"));
        }

        [Fact]
        public void CreateMakesATankFromTheFieldsOrTheirDefaults()
        {
            Game game = new Game();
            game.CreateTank();
            // Positional arguments fill name, bullets, health, x, y and angle speed.
            game.CreateTank("Rex", "3", "50", "30", "40", "5");
            game.Run("tick");
            Page page = game.Page;
            Tank rex = game.Tanks[1];

            // The literals' types must match each property's, since a boxed int 100 is not Equal
            // to a boxed double 100.0; the defaults are New Tank, 1 bullet, 100 health, position
            // (10, 10) and angle speed 2.
            Assert.Equal(new object[] { "New Tank", 1, 100.0, 10.0, 10.0, 2.0 }, new object[] { game.Tanks[0].TankName,
                game.Tanks[0].NumberOfBullets, game.Tanks[0].CurrentHealth, game.Tanks[0].x, game.Tanks[0].y, game.Tanks[0].AngleSpeed });
            Assert.Equal(new object[] { "Rex", 3, 50.0, 50.0, 30.0, 40.0, 5.0 },
                new object[] { rex.TankName, rex.NumberOfBullets, rex.MaximumHealth, rex.CurrentHealth, rex.x, rex.y, rex.AngleSpeed });
            // The newest tank becomes the selection, both list boxes and the stats panel hold the
            // tanks in creation order, and one bullet per NumberOfBullets is placed on the main
            // canvas.
            Assert.Same(rex, page.listboxAddEditTanks.SelectedItem);
            Assert.Equal(game.Tanks, page.listboxTanksPlayerControls.Items.Cast<Tank>());
            Assert.Same(rex.UsrStat, page.wrapPanelPlayerStats.Children[1]);
            Assert.Equal(3, rex.BltFire.Length);
            Assert.All(rex.BltFire, bullet => Assert.Contains(bullet, page.canvasMain.Children));
            Assert.Equal(new[] { Key.Space, Key.Up, Key.Down, Key.Left, Key.Right },
                new[] { rex.FireKey, rex.ForwardKey, rex.BackwardKey, rex.LeftKey, rex.RightKey });
            // After Create the current-value lines show the new tank and the typed fields are
            // emptied.
            Assert.Equal(new[] { "Rex", "3", "50", "30", "40", "5" }, CurrentValues(page));
            Assert.Equal("", page.settableInputTankName.NewValue);
        }

        [Fact]
        public void EachFieldThatDoesNotParseGivesItsOwnLineAndNoTank()
        {
            Game game = new Game();
            game.CreateTank("Rex", "abc", "x");

            // The errors are joined by carriage returns, one line per bad field, and no tank is
            // made even though the name is valid.
            string[] lines = game.Page.textBlockNewTankError.Text.Split('\r');
            Assert.Equal(2, lines.Length);
            Assert.StartsWith("Number of bullets: ", lines[0]);
            Assert.StartsWith("Maximum health: ", lines[1]);
            Assert.Empty(game.Tanks);

            // A later valid Create clears the error text.
            game.CreateTank("Rex");
            Assert.Equal("", game.Page.textBlockNewTankError.Text);
            Assert.Equal("Rex", game.Tanks.Single().TankName);
        }

        [Fact]
        public void SelectingShowsTheTanksValuesAndApplyChangesThem()
        {
            Game game = new Game();
            // Apply without a selection only reports the error.
            game.Run("click buttonAddTank", "click buttonApplyNewTankSettings");
            Assert.Equal("Please select a tank from the list at the top.", game.Page.textBlockNewTankError.Text);

            game.CreateTank("One", "2");
            game.CreateTank("Two");
            game.Run("select listboxAddEditTanks 0");
            Assert.Equal(new[] { "One", "2", "100", "10", "10", "2" }, CurrentValues(game.Page));

            Tank one = game.Tanks[0];
            // Current health is lowered first to show that applying a maximum of 60 sets current
            // health to 60 as well.
            one.CurrentHealth = 20;
            game.Run("type settableInputNumBullets 4", "type settableInputMaxHealth 60", "type settableInputXOffset 70",
                "click buttonApplyNewTankSettings");
            // The bullets resize to 4, all on the main canvas; untouched fields keep their values
            // and the applied ones are emptied.
            Assert.Equal(4, one.BltFire.Length);
            Assert.All(one.BltFire, bullet => Assert.Contains(bullet, game.Page.canvasMain.Children));
            Assert.Equal(60, one.CurrentHealth);
            Assert.Equal(new[] { "One", "4", "60", "70", "10", "2" }, CurrentValues(game.Page));
            Assert.Equal("", game.Page.settableInputNumBullets.NewValue);

            // The new x offset shows on the tank after a tick.
            game.Run("tick");
            Assert.Equal(70, one.x);
        }

        [Fact]
        public void RemoveTakesTheTankOutEverywhereAndSelectsItsNeighbour()
        {
            Game game = new Game();
            game.CreateTank("A");
            game.CreateTank("B");
            game.CreateTank("C");
            Tank b = game.Tanks[1];
            Page page = game.Page;

            // Removing B from the middle takes it out of both lists and the stats panel, and
            // selects C, which now sits at B's index.
            game.Run("select listboxAddEditTanks 1", "click buttonRemoveTank");
            Assert.Equal(new[] { "A", "C" }, game.Tanks.Select(tank => tank.TankName));
            Assert.DoesNotContain(b, page.listboxAddEditTanks.Items);
            Assert.DoesNotContain(b, page.listboxTanksPlayerControls.Items);
            Assert.DoesNotContain(b.UsrStat, page.wrapPanelPlayerStats.Children);
            Assert.Equal("C", ((Tank)page.listboxAddEditTanks.SelectedItem).TankName);
            Assert.Equal("C", page.settableInputTankName.textBlockCurrentVal.Text);

            // Removing the last item selects the one before it, A; removing the only tank leaves
            // the value lines blank.
            game.Run("click buttonRemoveTank");
            Assert.Equal("A", ((Tank)page.listboxAddEditTanks.SelectedItem).TankName);
            game.Run("click buttonRemoveTank");
            Assert.Empty(game.Tanks);
            Assert.Equal("", page.settableInputTankName.textBlockCurrentVal.Text);

            // Remove with nothing selected reports the error.
            game.Run("click buttonRemoveTank");
            Assert.Equal("Please select a tank from the list to the left.", page.textBlockNewTankError.Text);
        }

        [Fact]
        public void APickedColourPaintsTheSelectedTankAndTheRemoveButton()
        {
            Game game = new Game();
            game.CreateTank();
            game.Run("click buttonChooseColor");
            Assert.Equal(Visibility.Visible, game.Page.borderColorPicker.Visibility);

            // The picked colour paints the selected tank's button, and the Remove button is given
            // the very same brush.
            game.Run("click swatchRed");
            Assert.Equal(Colors.Red, ((SolidColorBrush)game.Tanks[0].buttonTank.Background).Color);
            Assert.Same(game.Tanks[0].buttonTank.Background, game.Page.buttonRemoveTank.Background);

            // Closing hides the picker again.
            game.Run("click buttonCloseColorPicker");
            Assert.Equal(Visibility.Collapsed, game.Page.borderColorPicker.Visibility);
        }
    }
}
