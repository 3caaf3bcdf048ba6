/*
 * Wraps another drawable and forwards every property read, write and draw call to it, so
 * subclasses can change one aspect, such as alpha or position, by overriding just that member.
 * Property setters write straight through to the wrapped drawable rather than keeping a local
 * copy.
 */
using System.Drawing;
namespace Yuyuko
{
    public class DrawModifier : IDrawable
    {
        private IDrawable _target;

        public DrawModifier(IDrawable target)
        {
            _target = target;
        }

        /// <summary>
        /// Exposes the wrapped drawable itself.
        /// </summary>
        public IDrawable Target { get { return _target; } }

        public virtual float Width
        {
            get
            {
                return _target.Width;
            }
            set
            {
                _target.Width = value;
            }
        }

        public virtual float Height
        {
            get
            {
                return _target.Height;
            }
            set
            {
                _target.Height = value;
            }
        }

        public virtual float Red
        {
            get
            {
                return _target.Red;
            }
            set
            {
                _target.Red = value;
            }
        }

        public virtual float Green
        {
            get
            {
                return _target.Green;
            }
            set
            {
                _target.Green = value;
            }
        }

        public virtual float Blue
        {
            get
            {
                return _target.Blue;
            }
            set
            {
                _target.Blue = value;
            }
        }

        public virtual float Alpha
        {
            get
            {
                return _target.Alpha;
            }
            set
            {
                _target.Alpha = value;
            }
        }

        public virtual Color Colour
        {
            get
            {
                return _target.Colour;
            }
            set
            {
                _target.Colour = value;
            }
        }

        public virtual DrawBlending Blending
        {
            get
            {
                return _target.Blending;
            }
            set
            {
                _target.Blending = value;
            }
        }

        /// <summary>
        /// Reads size, colour and blending through the virtual properties, so an override such as a
        /// changed Alpha takes effect, then calls the full overload, which is also virtual, with
        /// centre alignment and zero angle.
        /// </summary>
        public virtual void Draw(Vector position, float duration, float time)
        {
            Draw(position, duration, time, DrawAlignment.Centre, Height, Width, Red, Green, Blue, Alpha, Blending, 0);
        }

        public virtual void Draw(Vector position, float duration, float time, DrawAlignment alignment, float height, float width, float red, float green, float blue, float alpha, DrawBlending blending, float angle)
        {
            // The wrapped drawable receives the arguments unchanged, not its own property values.
            _target.Draw(position, duration, time, alignment, height, width, red, green, blue, alpha, blending, angle);
        }

        /// <summary>
        /// Does nothing, and does not reset the wrapped drawable.
        /// </summary>
        public virtual void Reset()
        {
        }
    }
}
