/*
 * Base for untextured solid shapes that keeps a size, an RGBA colour with channels from 0 to 1,
 * and a blending mode. Subclasses supply the long Draw, which takes every value as an argument, so
 * a caller can draw with overrides without changing the stored ones. The short Draw feeds the
 * stored values into it with centred alignment and no rotation. Colour converts between the float
 * channels and a System.Drawing.Color with 0–255 components.
 */
using System.Drawing;
using Tao.OpenGl;
using Tao.Sdl;

namespace Yuyuko
{
    /// <summary>
    /// A simple drawable that can be cheaply used to draw solids such as
    /// rectangles and circles.
    /// </summary>
    public abstract class SimpleShape : IDrawable
    {
        private float _width, _height;
        private float _red, _green, _blue, _alpha;
        private DrawBlending _blending;

        /// <summary>
        /// Height comes before width in this signature; callers must keep that order.
        /// </summary>
        public abstract void Draw(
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
            float rotation);

        /// <summary>
        /// Blending always starts as Normal, whatever colour is given.
        /// </summary>
        public SimpleShape(float width, float height, float red, float green, float blue, float alpha)
        {
            _width = width;
            _height = height;
            _red = red;
            _green = green;
            _blue = blue;
            _alpha = alpha;
            _blending = DrawBlending.Normal;
        }

        /// <summary>
        /// Without colour arguments the shape is opaque white: every channel is 1.
        /// </summary>
        public SimpleShape(float width, float height)
            : this(width, height, 1.0f, 1.0f, 1.0f, 1.0f)
        {
        }

        #region IDrawable Members

        public float Width
        {
            get
            {
                return _width;
            }
            set
            {
                _width = value;
            }
        }

        public float Height
        {
            get
            {
                return _height;
            }
            set
            {
                _height = value;
            }
        }

        public float Red
        {
            get
            {
                return _red;
            }
            set
            {
                _red = value;
            }
        }

        public float Green
        {
            get
            {
                return _green;
            }
            set
            {
                _green = value;
            }
        }

        public float Blue
        {
            get
            {
                return _blue;
            }
            set
            {
                _blue = value;
            }
        }

        public float Alpha
        {
            get
            {
                return _alpha;
            }
            set
            {
                _alpha = value;
            }
        }

        public Color Colour
        {
            get
            {
                int a, r, g, b;
                // Channels are scaled by 255 and truncated; alpha 0.5 gives 127. A channel outside
                // 0 to 1 yields a component outside 0–255, and Color.FromArgb throws
                // ArgumentException.
                a = (int)(_alpha * 255);
                r = (int)(_red * 255);
                g = (int)(_green * 255);
                b = (int)(_blue * 255);

                return Color.FromArgb(a, r, g, b);
            }
            set
            {
                // Dividing by 255f keeps the result fractional, so a component of 128 becomes
                // about 0.502 rather than 0.
                _red = value.R / 255f;
                _green = value.G / 255f;
                _blue = value.B / 255f;
                _alpha = value.A / 255f;
            }
        }

        public DrawBlending Blending
        {
            get
            {
                return _blending;
            }
            set
            {
                _blending = value;
            }
        }

        /// <summary>
        /// SimpleRectangle overrides this to use BottomLeft alignment instead of Centre.
        /// </summary>
        public virtual void Draw(Vector position, float duration, float time)
        {
            Draw(position, duration, time, DrawAlignment.Centre,
                Height, Width, Red, Green, Blue, Alpha, Blending, 0);
        }

        #endregion

        /// <summary>
        /// Does nothing here; subclasses may override it.
        /// </summary>
        public virtual void Reset()
        {
        }
    }
}
