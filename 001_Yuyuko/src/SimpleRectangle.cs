/*
 * Draws a solid, untextured rectangle from its corner position, width and height in a flat RGBA
 * colour. The short Draw overload passes the shape's own size, colour and blending with BottomLeft
 * alignment and no rotation. The long overload places the corners from position, width and height
 * alone.
 */
using System.Drawing;
using Tao.OpenGl;
using Tao.Sdl;

namespace Yuyuko
{
    /// <summary>
    /// A 2d filled rectangle
    /// </summary>
    public class SimpleRectangle : SimpleShape
    {

        #region Constructors

        public SimpleRectangle(float width, float height, float red, float green, float blue, float alpha)
            : base(width, height, red, green, blue, alpha)
        {
        }

        public SimpleRectangle(float width, float height)
            : base(width, height)
        {
        }

        #endregion

        public override void Draw(Vector position, float duration, float time)
        {
            // Height is passed before Width to match the long overload's parameter order.
            Draw(position, duration, time, DrawAlignment.BottomLeft,
                Height, Width, Red, Green, Blue, Alpha, Blending, 0);
        }

        public override void Draw(
            Vector position,
            float duration,
            float time,
            DrawAlignment alignment,
            float height,
            float width,
            float red,
            float green,
            float blue,
            float alpha,
            DrawBlending blending,
            float rotation)
        {
            // Texturing is turned off so the quad is filled with flat colour, not the last bound
            // texture; it stays off afterwards, and Sprite.Draw enables it again before drawing.
            Gl.glDisable(Gl.GL_TEXTURE_2D);
            Gl.glBegin(Gl.GL_QUADS);

            // Example: position (10, 20), width 4 and height 2 give left 10, right 14, bottom 20
            // and top 22.
            float left = position.X,
                right = position.X + width,
                bottom = position.Y,
                top = position.Y + height;

            Gl.glColor4f(red, green, blue, alpha);
            // Corners go anticlockwise from bottom-left, all at depth 0.
            Gl.glVertex3f(left, bottom, 0f);
            Gl.glVertex3f(right, bottom, 0f);
            Gl.glVertex3f(right, top, 0f);
            Gl.glVertex3f(left, top, 0f);
            Gl.glEnd();
        }
    }
}
