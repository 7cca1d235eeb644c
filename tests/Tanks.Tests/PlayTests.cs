/*
 * Drives tanks through the Game helper with held keys and ticks, then checks position, speed,
 * angle, bullets and health against exact numbers. Each test creates its tanks, closes the tank
 * panel and runs one tick before pressing keys, since keys move nothing while a panel is open.
 */
using System.Linq;
using System.Windows;
using Xunit;

namespace Tanks.Tests
{
    public class PlayTests
    {
        [Fact]
        public void HeldKeysDriveAndTurnTheTankAndFrictionStopsIt()
        {
            Game game = new Game();
            game.CreateTank();
            game.Run("click buttonCloseNewTankControl", "tick");
            Tank tank = game.Tanks[0];
            Assert.Equal(10, tank.x);

            // Four held ticks move the tank 7.5 along x, from 10 to 17.5, and y stays at 10
            // because angle 0 points along x.
            game.Run("keydown Up", "tick 4");
            Assert.Equal(17.5, tank.x);
            Assert.Equal(10, tank.y);

            // After release, twenty ticks are enough for friction to bring the speed to 0, leaving
            // the tank at 34.
            game.Run("keyup Up", "tick 20");
            Assert.Equal(0, tank.TankSpeed);
            Assert.Equal(34, tank.x);

            // One tick backwards takes it from 34 to 33.25.
            game.Run("keydown Down", "tick", "keyup Down");
            Assert.Equal(33.25, tank.x);

            // Turning changes the angle by AngleSpeed per tick, 2 by default: three ticks left
            // give -6 and one tick right brings it back to -4.
            game.Run("keydown Left", "tick 3", "keyup Left");
            Assert.Equal(-6, tank.Angle);
            game.Run("keydown Right", "tick", "keyup Right");
            Assert.Equal(-4, tank.Angle);
        }

        [Fact]
        public void ATankDrivenIntoAWallBouncesBackAtTwiceItsSpeed()
        {
            Game game = new Game();
            game.CreateTank();
            // Reversing from x 10 towards the left wall, which spans x 0 to 5, takes the tank to
            // 5.5 in three ticks.
            game.Run("click buttonCloseNewTankControl", "tick", "keydown Down", "tick 3");
            Tank tank = game.Tanks[0];
            Assert.Equal(5.5, tank.x);

            // The next tick reaches the wall: x drops to 2.5 and the speed flips to 6, so the tick
            // after carries the tank forward to 10.25.
            game.Run("tick");
            Assert.Equal(2.5, tank.x);
            Assert.Equal(6, tank.TankSpeed);

            game.Run("tick");
            Assert.Equal(10.25, tank.x);
        }

        [Fact]
        public void BulletsLeaveTheTankCentreAlongItsAngleSpacedAndCappedAndStopAtWalls()
        {
            Game game = new Game();
            // Angle speed 90 lets one tick of Right turn the tank to 90, so its bullets head down
            // the screen towards the bottom wall.
            game.CreateTank(bullets: "2", x: "100", y: "100", angleSpeed: "90");
            game.Run("click buttonCloseNewTankControl", "tick", "keydown Right", "tick", "keyup Right", "keydown Space", "tick");
            Tank tank = game.Tanks[0];
            BulletFire first = tank.BltFire[0];
            Assert.Equal(90, tank.Angle);
            Assert.True(first.IsActive);
            // With the tank at (100, 100) the first bullet appears at (112, 112); six decimal
            // places allow for rounding in the angle maths.
            Assert.Equal(112, first.x, 6);
            Assert.Equal(112, first.y, 6);

            // The second bullet is not out five ticks after the first but is on the sixth, and
            // with two bullets no third becomes active however long Space is held.
            game.Run("tick 5");
            Assert.False(tank.BltFire[1].IsActive);
            game.Run("tick");
            Assert.True(tank.BltFire[1].IsActive);
            game.Run("tick 10");
            Assert.Equal(2, tank.BltFire.Count(bullet => bullet.IsActive));

            // The second wall is the bottom one, its top at y 395; while the bullet flies its
            // lower edge stays above that, and once it stops the edge has reached it.
            Rect bottomWall = game.Page.canvasSolidBlocks.Children.Cast<SolidBlock>().ElementAt(1).Bounds;
            while (first.IsActive)
            {
                Assert.True(first.y + first.Height < bottomWall.Y);
                game.Run("tick");
            }
            Assert.True(first.y + first.Height >= bottomWall.Y);
        }

        [Fact]
        public void EachHitTakesFiveAndATankAtNoHealthGoesOutWithItsBullets()
        {
            Game game = new Game();
            // The shooter sits at (10, 100) and the target at (200, 100). Both use Space by
            // default, so both fire, but the target's bullets fly to the right, away from the
            // shooter.
            game.CreateTank(y: "100");
            game.CreateTank(bullets: "3", health: "10", x: "200", y: "100");
            game.Run("click buttonCloseNewTankControl", "tick", "keydown Space");
            Tank shooter = game.Tanks[0];
            Tank target = game.Tanks[1];

            // Health falls in steps of 5: from 10 to 5, with the tank still in play.
            while (target.CurrentHealth == 10)
                game.Run("tick");
            Assert.Equal(5, target.CurrentHealth);
            Assert.True(target.IsActive);

            // While at 5 the target still has a bullet out; the next hit takes it to 0, hides it
            // and stops all its bullets, while the shooter is never hit.
            while (target.CurrentHealth == 5)
            {
                Assert.Contains(target.BltFire, bullet => bullet.IsActive);
                game.Run("tick");
            }
            Assert.Equal(0, target.CurrentHealth);
            Assert.False(target.IsActive);
            Assert.Equal(Visibility.Collapsed, target.Visibility);
            Assert.DoesNotContain(target.BltFire, bullet => bullet.IsActive);
            Assert.Equal(100, shooter.CurrentHealth);
        }
    }
}
