/*
 * Checks that starting the app makes Page the root visual, builds four walls five units thick
 * framing a 600 by 400 area, in the order left, bottom, right, top, and shows a frame count.
 */
using System.Diagnostics;
using System.Linq;
using System.Windows;
using Xunit;

namespace Tanks.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartMakesPageTheRootWithFourWallsAndCountsFramesEachSecond()
        {
            Game game = new Game();

            Assert.IsType<Page>(game.Host.RootVisual);
            Rect[] walls = game.Page.canvasSolidBlocks.Children.Cast<SolidBlock>().Select(block => block.Bounds).ToArray();
            Assert.Equal(new[]
            {
                new Rect(new Point(0, 0), new Point(5, 400)),
                new Rect(new Point(0, 395), new Point(600, 400)),
                new Rect(new Point(595, 0), new Point(600, 400)),
                new Rect(new Point(0, 0), new Point(600, 5))
            }, walls);

            // Ticks run for just over a second of real time so the FPS line is updated at least
            // once; it must show a whole count above 1.
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < 1100)
                game.Run("tick 10");
            Assert.Matches(@"^[1-9]\d* FPS$", game.Page.textBlockFPS.Text);
            Assert.NotEqual("1 FPS", game.Page.textBlockFPS.Text);
        }
    }
}
