/*
 * Checks the player controls panel: it opens and closes, shows the selected tank's five keys, and
 * applies typed key names to that tank. Keys set there move only the tank they belong to, and no
 * key moves a tank while either panel is open.
 */
using System.Windows;
using System.Windows.Input;
using Xunit;

namespace Tanks.Tests
{
    public class PlayerControlsTests
    {
        /// <summary>
        /// Reads the current-value lines in the order shoot, forward, backward, left, right.
        /// </summary>
        private static string[] CurrentKeys(Page page)
        {
            return Game.CurrentValues(page.settableInputShoot, page.settableInputForward, page.settableInputBackward,
                page.settableInputLeft, page.settableInputRight);
        }

        [Fact]
        public void PlayerControlsOpensThePanelAndCloseHidesIt()
        {
            Game game = new Game();
            Assert.Equal(Visibility.Collapsed, game.Page.borderSetPlayerControls.Visibility);

            game.Run("click buttonSetPlayerControls");
            Assert.Equal(Visibility.Visible, game.Page.borderSetPlayerControls.Visibility);

            game.Run("click buttonClosePlayerControls");
            Assert.Equal(Visibility.Collapsed, game.Page.borderSetPlayerControls.Visibility);
        }

        [Fact]
        public void ApplySetsTheSelectedTanksKeysFromNamesInAnyCase()
        {
            Game game = new Game();
            // Apply with no tank chosen only sets the error text.
            game.Run("click buttonSetPlayerControls", "click buttonApplyUserSettings");
            Assert.Equal("Please select a tank from the list at the top.", game.Page.textBlockError.Text);

            game.CreateTank();
            game.Run("select listboxTanksPlayerControls 0");
            Assert.Equal(new[] { "Space", "Up", "Down", "Left", "Right" }, CurrentKeys(game.Page));

            // Key names parse without regard to case, so space and w work; left-ish fails, so the
            // error starts with Left: and the tank keeps Left while the other three fields still
            // take effect.
            game.Run("type settableInputShoot space", "type settableInputForward w", "type settableInputBackward NumPad8",
                "type settableInputLeft left-ish", "click buttonApplyUserSettings");
            Tank tank = game.Tanks[0];
            Assert.StartsWith("Left: ", game.Page.textBlockError.Text);
            Assert.Equal(new[] { Key.Space, Key.W, Key.NumPad8, Key.Left }, new[] { tank.FireKey, tank.ForwardKey, tank.BackwardKey, tank.LeftKey });

            // A field left empty keeps the tank's key, so only Left changes, to A; the error
            // clears and the applied field's new value is emptied.
            game.Run("type settableInputLeft a", "type settableInputForward", "type settableInputBackward", "type settableInputShoot",
                "click buttonApplyUserSettings");
            Assert.Equal("", game.Page.textBlockError.Text);
            Assert.Equal(new[] { "Space", "W", "NumPad8", "A", "Right" }, CurrentKeys(game.Page));
            Assert.Equal("", game.Page.settableInputLeft.NewValue);
        }

        [Fact]
        public void KeysMoveOnlyTheirOwnTankAndNoneWhileAPanelIsOpen()
        {
            Game game = new Game();
            game.CreateTank();
            game.CreateTank(y: "100");
            // The second tank gets W, S, A, D and Q, and the player controls panel is still open
            // when W is first held.
            game.Run("click buttonCloseNewTankControl", "click buttonSetPlayerControls", "select listboxTanksPlayerControls 1",
                "type settableInputForward W", "type settableInputBackward S", "type settableInputLeft A",
                "type settableInputRight D", "type settableInputShoot Q", "click buttonApplyUserSettings", "tick");
            Tank first = game.Tanks[0];
            Tank second = game.Tanks[1];

            game.Run("keydown W", "tick 10", "keyup W");
            Assert.Equal(10, second.x);

            // Once that panel is closed, W moves only the second tank, and the first, still on the
            // arrow keys, stays at 10.
            game.Run("click buttonClosePlayerControls", "keydown W", "tick 10", "keyup W");
            Assert.True(second.x > 10);
            Assert.Equal(10, first.x);

            // An open tank panel blocks movement as well, until it is closed.
            game.Run("click buttonAddTank", "keydown Up", "tick 10", "keyup Up");
            Assert.Equal(10, first.x);

            game.Run("click buttonCloseNewTankControl", "keydown Up", "tick 10");
            Assert.True(first.x > 10);
        }
    }
}
