using Tao.OpenGl;
using Tao.Sdl;
using Yuyuko.Script;

namespace Yuyuko
{
    /// <summary>
    /// Wraps a sprite implementation so that its properties can be used
    /// as variables in a ScriptElement.
    /// </summary>
    public class ScriptableSprite : Sprite
    {
        private Entity _parent;

        public ScriptableSprite(Entity parent, Texture texture)
            : base(texture)
        {
            this._parent = parent;
        }

        public void SetSize(float width, float height)
        {
            this.Width = width;
            this.Height = height;
        }
    }
}
