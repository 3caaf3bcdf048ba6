/*
 * Draws several drawables as one, in the order they were added, scaling each part's own size and
 * colour by the values passed to Draw.
 */
using System.Collections.Generic;
using System.Linq;

namespace Yuyuko.Drawables
{
    public class CompositeDrawable : Sprite
    {
        /// <summary>
        /// Keys are the insertion counts 0, 1, 2 and so on, since parts are never removed, so the
        /// sorted order is the order of AddPart calls and later parts are drawn after earlier ones.
        /// </summary>
        private SortedList<int, IDrawable> _parts;

        public CompositeDrawable()
        {
            _parts = new SortedList<int, IDrawable>();
        }

        public void AddPart(IDrawable part)
        {
            _parts.Add(_parts.Count, part);
        }

        public override void Draw(Vector position, float duration, float time, 
                                  DrawAlignment alignment, float height, float width, 
                                  float red, float green, float blue, float alpha, 
                                  DrawBlending blending, float rotation)
        {
            foreach (KeyValuePair<int, IDrawable> part in _parts)
            {
                IDrawable drawable = part.Value;
                // Each part's size and colour are multiplied by the values passed in; each part
                // keeps its own blending.
                drawable.Draw(position, duration, time, alignment, 
                              drawable.Height * height, drawable.Width * width, 
                              drawable.Red * red, drawable.Green * green, drawable.Blue * blue, drawable.Alpha * alpha,
                              drawable.Blending, rotation);
            }
        }

        /// <summary>
        /// Resets every part in turn; the composite keeps no state of its own.
        /// </summary>
        public override void Reset()
        {
            foreach (KeyValuePair<int, IDrawable> part in _parts)
            {
                part.Value.Reset();
            }
        }
    }
}
