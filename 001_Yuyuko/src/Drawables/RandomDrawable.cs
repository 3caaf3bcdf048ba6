/*
 * Chooses one of its parts at random on the first draw and keeps drawing that part. Adding a part
 * or calling Reset makes the next draw choose again.
 */
using System;
using System.Collections.Generic;

namespace Yuyuko.Drawables
{
    public class RandomDrawable : Sprite
    {
        /// <summary>
        /// Keyed by insertion order from 0 upward, so a key is also the part's index.
        /// </summary>
        private SortedList<int, IDrawable> _parts;

        private IDrawable _drawable;
        private bool _picked;

        public RandomDrawable()
        {
            _parts = new SortedList<int, IDrawable>();
            _picked = false;
        }

        public void AddPart(IDrawable part)
        {
            _parts.Add(_parts.Count, part);
            _picked = false;
        }

        public override void Draw(Vector position, float duration, float time,
                DrawAlignment alignment, float height, float width,
                float red, float green, float blue, float alpha,
                DrawBlending blending, float rotation)
        {
            if (!_picked)
            {
                // At least one part must have been added before the first draw.
                int index = GameContext.GetRandomInt(_parts.Count - 1);
                _drawable = _parts[index];
                _picked = true;
            }

            // The chosen part's size and colour are scaled by the arguments, and its own blending
            // is used.
            _drawable.Draw(position, duration, time, alignment, 
                    _drawable.Height * height, _drawable.Width * width, 
                    _drawable.Red * red, _drawable.Green * green, 
                    _drawable.Blue * blue, _drawable.Alpha * alpha, 
                    _drawable.Blending, rotation);
        }

        public override void Reset()
        {
            foreach (KeyValuePair<int, IDrawable> pair in _parts)
            {
                pair.Value.Reset();
            }
            _picked = false;
        }

    }
}
