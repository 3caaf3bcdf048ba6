/*
 * Checks that drawables pass on what they are asked to draw. A composite hands its width, height
 * and red value to its part, and a sphere entity draws its sprite at the width 40 and height 16 it
 * was built with. A fade-in scales the sprite's alpha by elapsed time, up to the sprite's own
 * alpha. A sprite over a raw GL texture stretches the texture's left and right texels across its
 * two halves.
 */
using Tao.OpenGl;
using Xunit;
using Yuyuko;
using Yuyuko.Drawables;

namespace Tests
{
    /// <summary>Drawables: the sizes and colours they hand on, fades, and textures.</summary>
    public class DrawingTests
    {
        /// <summary>
        /// Draws nothing and records only the size and red value it was asked for, so the
        /// assertions can read what a container handed down.
        /// </summary>
        private class Recording : Sprite
        {
            public float DrawnWidth, DrawnHeight, DrawnRed;

            public override void Draw(Vector position, float duration, float time, DrawAlignment alignment, float height,
                float width, float red, float green, float blue, float alpha, DrawBlending blending, float rotation)
            {
                DrawnWidth = width;
                DrawnHeight = height;
                DrawnRed = red;
            }
        }

        [Fact]
        public void CompositesAndSphereEntitiesDrawAtTheSizeAndColourAskedFor()
        {
            Screen.Isolated(() =>
            {
                var part = new Recording();
                var composite = new CompositeDrawable();
                composite.AddPart(part);
                // The arguments run height first: 30 is the height and 20 the width, so the part
                // should see width 20, height 30 and red 0.5.
                composite.Draw(Vector.Empty, 0, 0, DrawAlignment.Centre, 30, 20, 0.5f, 1, 1, 1, DrawBlending.Normal, 0);
                Assert.Equal(new[] { 20f, 30f, 0.5f }, new[] { part.DrawnWidth, part.DrawnHeight, part.DrawnRed });

                new SimpleSphereEntity(new Entity(), 5, 40, 16, Vector.Empty, part).Draw(0, 0);
                Assert.Equal(new[] { 40f, 16f }, new[] { part.DrawnWidth, part.DrawnHeight });
            });
        }

        [Fact]
        public void AFadeInStopsAtItsBaseAlpha()
        {
            var faded = new FadeInModifier(new Sprite { Alpha = 0.5f }, 1);
            // At half of the one-second fade, the base alpha 0.5 times 0.5 gives 0.25. At 1.5
            // seconds the fade is past its end and holds at 0.5.
            faded.Draw(Vector.Empty, 0.5f, 0);
            Assert.Equal(0.25f, faded.Alpha);
            faded.Draw(Vector.Empty, 1.5f, 0);
            Assert.Equal(0.5f, faded.Alpha);
        }

        [Fact]
        public void AWrappedGlTextureFillsItsSpriteOnce()
        {
            Screen.Isolated(() =>
            {
                var id = new int[1];
                Gl.glGenTextures(1, id);
                Gl.glBindTexture(Gl.GL_TEXTURE_2D, id[0]);
                GameContext.LastTexture = id[0];
                Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_MIN_FILTER, Gl.GL_NEAREST);
                Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_MAG_FILTER, Gl.GL_NEAREST);
                // Two texels: red on the left, blue on the right.
                Gl.glTexImage2D(Gl.GL_TEXTURE_2D, 0, Gl.GL_RGBA, 2, 1, 0, Gl.GL_RGBA, Gl.GL_UNSIGNED_BYTE,
                    new byte[] { 255, 0, 0, 255, 0, 0, 255, 255 });

                Gl.glClear(Gl.GL_COLOR_BUFFER_BIT);
                // A 40 by 20 sprite centred at (40, 20) covers x 20 to 60 and y 10 to 30. The row
                // read at y 20 from x 20 crosses it, so pixel 15 falls in the red left half and
                // pixel 25 in the blue right half.
                new Sprite(new Texture(id[0], 2, 1)).Draw(Vector.CreateCartesian(40, 20), 0, 0, DrawAlignment.Centre,
                    20, 40, 1, 1, 1, 1, DrawBlending.Normal, 0);
                var row = new byte[40 * 4];
                Gl.glReadPixels(20, 20, 40, 1, Gl.GL_RGBA, Gl.GL_UNSIGNED_BYTE, row);
                Assert.Equal(new byte[] { 255, 0, 0 }, new[] { row[15 * 4], row[15 * 4 + 1], row[15 * 4 + 2] });
                Assert.Equal(new byte[] { 0, 0, 255 }, new[] { row[25 * 4], row[25 * 4 + 1], row[25 * 4 + 2] });
                Gl.glDeleteTextures(1, id);
            });
        }
    }
}
