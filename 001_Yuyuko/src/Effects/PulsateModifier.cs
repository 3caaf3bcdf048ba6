/*
 * Makes a drawable fade in and out by scaling its alpha with a sine wave, and shifts every draw by
 * the game context's offset.
 */
using System;
namespace Yuyuko.Effects
{
    public class PulsateModifier : DrawModifier
    {
        private float _period;
        private float _elapsed;

        public PulsateModifier(IDrawable target, float period)
            : base(target)
        {
            _elapsed = 0;
            _period = period;
        }

        public override void Draw(Vector position, float duration, float time, DrawAlignment alignment, float height, float width, float red, float green, float blue, float alpha, DrawBlending blending, float angle)
        {
            _elapsed += duration;
            base.Draw(position + GameContext.Current.Offset, duration, time, alignment, height, width, red, green, blue, alpha, blending, angle);
        }

        public override float Alpha
        {
            get
            {
                // The factor is (sin(2π·elapsed/period)+1)/2, between 0 and 1: with period 2,
                // elapsed 0.5 gives full alpha and 1.5 gives none.
                return (float)(base.Alpha * ((Math.Sin(_elapsed / _period * 2.0 * Math.PI) + 1f) / 2f));
            }
            set
            {
                base.Alpha = value;
            }
        }
    }
}
