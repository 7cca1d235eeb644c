/*
 * Checks CalculateAngleBetween from the origin against three points, the last of which needs a
 * negative angle wrapped into 0 to 360.
 */
using Xunit;

namespace Tanks.Tests
{
    public class UtilsTests
    {
        [Theory]
        [InlineData(1, 1, 45)]
        [InlineData(-1, 1, 135)]
        [InlineData(1, -6, 279)]
        public void CalculateAngleBetweenGivesWholeDegreesAsCalculateMovementTurns(double x, double y, int degrees)
        {
            // For (1, -6), atan2 gives about -80.54 degrees, which wrapped is about 279.46,
            // expected as 279.
            Assert.Equal(degrees, Utils.CalculateAngleBetween(0, 0, x, y));
        }
    }
}
