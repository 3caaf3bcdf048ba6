/*
 * Checks that MoveStats.Position hands out a copy, and that setting Position copies into the
 * vector passed to the constructor.
 */
using Xunit;
using Yuyuko;

namespace Tests
{
    public class MoveStatsTests
    {
        [Fact]
        public void PositionHandsOutACopyAndIsSetByCopyingIntoTheStoredVector()
        {
            Vector stored = Vector.CreateCartesian(1, 2);
            var stats = new MoveStats(stored, Vector.Empty);

            Vector copy = stats.Position;
            copy.CopyFrom(Vector.CreateCartesian(9, 9));
            Assert.Equal(1, stats.Position.X);

            // A polar vector of length 2 at 90 lands on (0,2) inside the stored vector itself.
            stats.Position = Vector.CreatePolar(2, 90);
            Assert.Equal(2, stored.Length);
            Assert.Equal(2, stored.Y, 3);
            Assert.Equal(0, stored.X, 3);
        }
    }
}
