/*
 * Draws a textured quad from a Texture with its own size, RGBA tint in 0 to 1 and blending mode,
 * which the short Draw passes to the long one. The long Draw places the quad centred on the
 * position or with its bottom-left corner there, and rotates it about its centre when asked. It
 * binds the texture only when it differs from the one recorded in GameContext.LastTexture. A
 * sprite with no texture draws nothing. Size starts as the texture's original size, and the colour
 * channels start at 1.
 */
using System.Drawing;

using Tao.OpenGl;
using Tao.Sdl;

namespace Yuyuko
{
    /// <summary>
    /// A 2d drawable from a texture.
    /// </summary>
    public class Sprite : IDrawable
    {
        private float _red = 1f;
        private float _green = 1f;
        private float _blue = 1f;
        private float _alpha = 1f;
        private Texture _texture;
        private float _width;
        private float _height;

        private DrawBlending _blend;

        public virtual float Width
        {
            get
            {
                return this._width;
            }

            set
            {
                this._width = value;
            }
        }

        public virtual float Height
        {
            get
            {
                return this._height;
            }

            set
            {
                this._height = value;
            }
        }

        public float Red
        {
            get
            {
                return this._red;
            }
            set
            {
                this._red = value;
            }
        }

        public float Green
        {
            get
            {
                return this._green;
            }
            set
            {
                this._green = value;
            }
        }

        public float Blue
        {
            get
            {
                return this._blue;
            }
            set
            {
                this._blue = value;
            }
        }

        public float Alpha
        {
            get
            {
                return this._alpha;
            }
            set
            {
                this._alpha = value;
            }
        }

        /// <summary>
        /// The getter passes alpha, red, green and blue to Color.FromArgb in that order, the same
        /// channels the setter reads back, to within a 255th.
        /// </summary>
        public Color Colour
        {
            get
            {
                int a, r, g, b;
                // Example: alpha 0.5 scales to 127.5 and truncates to 127, which the setter reads
                // back as about 0.498.
                a = (int)(_alpha * 255);
                r = (int)(_red * 255);
                g = (int)(_green * 255);
                b = (int)(_blue * 255);

                return Color.FromArgb(a, r, g, b);
            }
            set
            {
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
                return this._blend;
            }
            set
            {
                this._blend = value;
            }
        }

        /// <summary>
        /// No texture is set here, so Draw returns at once; the size of 1 by 1 only matters if a
        /// subclass supplies one.
        /// </summary>
        public Sprite()
        {
            _height = 1f;
            _width = 1f;

            _red = 1f;
            _blue = 1f;
            _green = 1f;
            _alpha = 1f;
        }

        /// <summary>
        /// The texture comes from TextureCache by file name.
        /// </summary>
        public Sprite(string fileName)
            : this(TextureCache.GetTexture(fileName))
        {
        }

        /// <summary>
        /// Each call builds a new Texture from the bitmap.
        /// </summary>
        public Sprite(Bitmap image)
            : this(new Texture(image))
        {
        }

        public Sprite(Texture texture)
        {
            _texture = texture;

            // A null texture throws here, because its original size is read.
            _width = _texture.OriginalWidth;
            _height = _texture.OriginalHeight;
        }

        public virtual void Draw(Vector position, float duration, float time)
        {
            Draw(position, duration, time, DrawAlignment.Centre, Height, Width, Red, Green, Blue, Alpha, Blending, 0f);
        }

        public virtual void Draw(Vector position, float duration, float time, DrawAlignment alignment, float height,
            float width, float red, float green, float blue, float alpha, DrawBlending blending, float rotation)
        {
            // Sprites built with the parameterless constructor have no texture and stop here.
            if (_texture == null)
                return;

            float x1, y1, x2, y2;
            Vector realPosition;

            if (alignment == DrawAlignment.BottomLeft)
            {
                // Example: position (100, 50), width 32 and height 16 give corners (100, 50) and
                // (132, 66) and rotation centre (116, 58).
                x1 = (float)position.X;
                y1 = (float)position.Y;
                x2 = (float)position.X + width;
                y2 = (float)position.Y + height;
                realPosition = Vector.CreateCartesian(
                    x1 + width / 2, y1 + height / 2);
            }
            else
            {
                // Any alignment other than BottomLeft is treated as centred: the same values give
                // corners (84, 42) and (116, 58), rotating about (100, 50).
                float realWidth = .5f * width;
                float realHeight = .5f * height;
                x1 = (float)position.X - realWidth;
                y1 = (float)position.Y - realHeight;
                x2 = (float)position.X + realWidth;
                y2 = (float)position.Y + realHeight;
                realPosition = position;
            }

            // Texturing and blending are enabled on each draw, since other drawables such as
            // SimpleRectangle disable texturing.
            Gl.glEnable(Gl.GL_TEXTURE_2D);
            Gl.glEnable(Gl.GL_BLEND);

            SelectBlending(blending);

            if (rotation != 0f)
            {
                // Translating to the centre, rotating about the z axis by the angle in degrees and
                // translating back turns the quad about its own centre; the pushed matrix is
                // popped after drawing.
                Gl.glPushMatrix();

                Gl.glTranslatef((float)realPosition.X, (float)realPosition.Y, 0);
                Gl.glRotatef(rotation, 0, 0, 1);
                Gl.glTranslatef(-1 * (float)realPosition.X, -1 * (float)realPosition.Y, 0);
            }

            Gl.glColor4f(red, green, blue, alpha);

            // Skips a redundant bind; any code that binds textures elsewhere must update
            // GameContext.LastTexture, or this check can leave the wrong texture bound.
            if (GameContext.LastTexture != _texture.Id)
            {
                Gl.glBindTexture(Gl.GL_TEXTURE_2D, _texture.Id);
                GameContext.LastTexture = _texture.Id;
            }

            Gl.glBegin(Gl.GL_QUADS);

            // Texture coordinate (0, 0) goes on the top-left corner (x1, y2), so the texture's
            // first row is drawn at the top; the far corners use the texture's Width and Height as
            // coordinates.
            Gl.glTexCoord2f(0f, 0f);
            Gl.glVertex3f(x1, y2, 0f);

            Gl.glTexCoord2f(0f, _texture.Height);
            Gl.glVertex3f(x1, y1, 0f);

            Gl.glTexCoord2f(_texture.Width, _texture.Height);
            Gl.glVertex3f(x2, y1, 0f);

            Gl.glTexCoord2f(_texture.Width, 0f);
            Gl.glVertex3f(x2, y2, 0f);

            Gl.glEnd();

            if (rotation != 0f)
            {
                Gl.glPopMatrix();
            }
        }

        protected void SelectBlending(DrawBlending blending)
        {
            // Normal is standard alpha blending, Additive adds the source onto the destination,
            // and Multiply multiplies the destination by the source colour; any other value leaves
            // the previous blend function in place.
            switch (blending)
            {
                case DrawBlending.Normal:
                    Gl.glBlendFunc(Gl.GL_SRC_ALPHA, Gl.GL_ONE_MINUS_SRC_ALPHA);
                    break;

                case DrawBlending.Additive:
                    Gl.glBlendFunc(Gl.GL_SRC_ALPHA, Gl.GL_ONE);
                    break;

                case DrawBlending.Multiply:
                    Gl.glBlendFunc(Gl.GL_ZERO, Gl.GL_SRC_COLOR);
                    break;
            }
        }

        /// <summary>
        /// Does nothing here; subclasses may override it.
        /// </summary>
        public virtual void Reset()
        {
        }
    }
}
