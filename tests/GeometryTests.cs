/*
 * Checks vector arithmetic and sphere-against-line collision with small worked cases.
 */
using Xunit;
using Yuyuko;

namespace Tests
{
    /// <summary>Vectors and collision shapes, which every moving and colliding entity rests on.</summary>
    public class GeometryTests
    {
        [Fact]
        public void PerpendicularsAndNegativeScalingAgreeInPolarAndCartesianForm()
        {
            // A polar vector of length 2 at angle 0 points along +X. Its left perpendicular
            // therefore has Y 2, its right one has Y -2, and PerVector gives the same Y as the
            // right one.
            Vector polar = Vector.CreatePolar(2, 0);
            Assert.Equal(2, polar.LeftPerVector().Y, 3);
            Assert.Equal(-2, polar.RightPerVector().Y, 3);
            Assert.Equal(-2, polar.PerVector().Y, 3);

            // Scaling (3,4) by -2 gives (-6,-8), whose length is 10 and whose unit X is -6/10 =
            // -0.6.
            Vector reversed = Vector.CreateCartesian(3, 4) * -2f;
            Assert.Equal(10, reversed.Length, 3);
            Assert.Equal(-0.6, reversed.UnitVector().X, 3);
            Assert.Equal(-8, reversed.Y, 3);
        }

        [Fact]
        public void ASphereHitsALineThroughTheGeneralCollide()
        {
            var line = new CollidableLine(2, new Entity(new Entity(), Vector.CreateCartesian(0, 0)), Vector.CreateCartesian(10, 0));
            var near = new CollidableSphere(1, new Entity(new Entity(), Vector.CreateCartesian(5, 1.5f)));
            var far = new CollidableSphere(1, new Entity(new Entity(), Vector.CreateCartesian(5, 3)));

            // The casts to Collidable make C# pick the general Collide overload rather than a
            // shape-specific one. Only the sphere centred 1.5 above the line hits it, and the one
            // at 3 does not.
            Assert.True(near.Collide((Collidable)line));
            Assert.False(far.Collide((Collidable)line));
        }
    }
}
