/*
 * A drawable that draws nothing, for use wherever an IDrawable is needed but nothing should
 * appear. Every getter returns a fixed value: zero sizes and colour channels, black, and normal
 * blending. Every setter discards what it is given, so a written value is never read back. Both
 * Draw overloads and Reset are empty.
 */
namespace Yuyuko
{
    using System.Drawing;
    using Tao.OpenGl;
    using Tao.Sdl;

    /// <summary>
    /// An IDrawable that does precisely nothing. An empty implementation of IDrawable's methods
    /// can optionally be used in its place.
    /// </summary>
    public class BlankDrawable : IDrawable
    {
        #region IDrawable Members

        public float Width
        {
            get { return 0; }
            // Setting Width and then reading it still gives 0; the same holds for every property
            // here.
            set { }
        }

        public float Height
        {
            get { return 0; }
            set { }
        }

        public float Red
        {
            get { return 0; }
            set { }
        }

        public float Green
        {
            get { return 0; }
            set { }
        }

        public float Blue
        {
            get { return 0; }
            set { }
        }

        public float Alpha
        {
            get { return 0; }
            set { }
        }

        public Color Colour
        {
            get { return Color.Black; }
            set { }
        }

        public DrawBlending Blending
        {
            get { return DrawBlending.Normal; }
            set { }
        }

        public void Draw(Vector position, float duration, float time)
        {
        }

        public void Draw(Vector position, float duration, float time, DrawAlignment alignment, float height, 
            float width, float red, float green, float blue, float alpha, 
            DrawBlending blending, float angle)
        { 
        }

        #endregion

        public void Reset()
        {
        }
    }
}
