/*
 * Draws whichever frame a time sequence gives for the time elapsed since creation or the last
 * Reset, looping through the frames or not as chosen at construction.
 */
namespace Yuyuko.Drawables
{
    public class AnimatedDrawable : Sprite
    {
        private Sequence<IDrawable> _frames;
        private float _elapsed;

        public AnimatedDrawable(bool looping)
        {
            if (looping)
            {
                _frames = new LoopingSequence<IDrawable>();
            }
            else
            {
                _frames = new Sequence<IDrawable>();
            }
            _elapsed = 0;
        }

        public void AddFrame(IDrawable frame, float duration)
        {
            _frames.Add(frame, duration);
        }

        public override void Draw(Vector position, float duration, float time,
                DrawAlignment alignment, float height, float width,
                float red, float green, float blue, float alpha,
                DrawBlending blending, float rotation)
        {
            // Time advances only while drawing, so the animation follows draw calls. The frame's
            // own size and colour are multiplied by the arguments, while the frame's blending
            // replaces the one passed in.
            _elapsed += duration;
            IDrawable frame = _frames.GetItem(_elapsed);
            frame.Draw(position, duration, time, alignment, 
                    frame.Height * height, frame.Width * width,
                    frame.Red * red, frame.Green * green, frame.Blue * blue,
                    frame.Alpha * alpha, frame.Blending, rotation);
        }

        /// <summary>
        /// Restarts at the first frame and resets each frame as well.
        /// </summary>
        public override void Reset()
        {
            _elapsed = 0f;
            foreach (SequenceItem<IDrawable> item in _frames)
            {
                item.Data.Reset();
            }
        }
    }
}
