/*
 * These modifiers sit between a caller and a wrapped drawable. Each one changes a single value
 * before handing the call on to the base DrawModifier. EntityDirectionModifier and
 * TimedRotateModifier replace the angle argument. The fade modifiers leave the arguments alone and
 * override the Alpha property instead. Each timed modifier adds up the duration passed to every
 * Draw call, so its clock runs only while it is drawn. Reset zeroes that clock before passing
 * Reset on to the base.
 */
namespace Yuyuko
{
    public class EntityDirectionModifier : DrawModifier
    {
        private Entity _parent;

        public EntityDirectionModifier(Entity parent, IDrawable target)
            : base(target)
        {
            _parent = parent;
        }

        /// <summary>
        /// Drops the incoming angle and uses the parent's current velocity angle, so the image
        /// turns to face its direction of travel on every frame.
        /// </summary>
        public override void Draw(Vector position, float duration, float time, DrawAlignment alignment, float height, float width, float red, float green, float blue, float alpha, DrawBlending blending, float angle)
        {
            base.Draw(position, duration, time, alignment, height, width, red, green, blue, alpha, blending, _parent.Velocity.Angle);
        }
    }

    /// <summary>
    /// Rotates an entity based on total elapsed time.
    /// </summary>    
    public class TimedRotateModifier : DrawModifier
    {
        private Entity _parent;
        private float _speed;
        private float _elapsed;

        public TimedRotateModifier(Entity parent, IDrawable target, float speed)
            : base(target)
        {
            _parent = parent;
            _speed = speed;
            _elapsed = 0;
        }

        public override void Draw(Vector position, float duration, float time, DrawAlignment alignment, float height, float width, float red, float green, float blue, float alpha, DrawBlending blending, float angle)
        {
            // Elapsed time grows only when Draw runs. For example, a speed of 90 after 0.5 total
            // seconds of draws gives an angle of 45.
            _elapsed += duration;
            base.Draw(position, duration, time, alignment, height, width, red, green, blue, alpha, blending, _speed * _elapsed);
        }

        /// <summary>
        /// Zeroing the clock puts the rotation back at angle 0 on the next draw.
        /// </summary>
        public override void Reset()
        {
            _elapsed = 0;
            base.Reset();
        }
    }

    /// <summary>
    /// Raises alpha linearly from zero up to the base alpha over the period, measured in drawing
    /// time, and then holds it at the base value.
    /// </summary>
    public class FadeInModifier : DrawModifier
    {
        private float _elapsed;
        private float _period;

        public FadeInModifier(IDrawable target, float period)
            : base(target)
        {
            _period = period;
        }

        public override void Draw(Vector position, float duration, float time, DrawAlignment alignment, float height, float width, float red, float green, float blue, float alpha, DrawBlending blending, float angle)
        {
            // The alpha argument passes through unchanged; the fade works only through the
            // overridden Alpha property.
            _elapsed += duration;
            base.Draw(position, duration, time, alignment, height, width, red, green, blue, alpha, blending, angle);
        }

        public override float Alpha
        {
            get
            {
                // For example, with a period of 2 and 0.5 elapsed, a base alpha of 0.8 becomes
                // 0.2. A zero period gives infinity, which the cap turns into the base alpha.
                float result = base.Alpha*(_elapsed/_period);
				return result <= base.Alpha ? result : base.Alpha;
            }
            set
            {
                base.Alpha = value;
            }
        }

        public override void Reset()
        {
            _elapsed = 0;
            base.Reset();
        }
    }

    /// <summary>
    /// Lowers alpha linearly from the base alpha down to zero over the period, then holds it at
    /// zero.
    /// </summary>
    public class FadeOutModifier : DrawModifier
    {
        private float _elapsed;
        private float _period;

        public FadeOutModifier(IDrawable target, float period)
            : base(target)
        {
            _period = period;
        }

        public override void Draw(Vector position, float duration, float time, DrawAlignment alignment, float height, float width, float red, float green, float blue, float alpha, DrawBlending blending, float angle)
        {
            _elapsed += duration;
            base.Draw(position, duration, time, alignment, height, width, red, green, blue, alpha, blending, angle);
        }

        public override float Alpha
        {
            get
            {
                // For example, a period of 2 with 0.5 elapsed turns a base alpha of 0.8 into 0.8 ×
                // 0.75 = 0.6. Past the period the product goes negative, and the next line clamps
                // it to 0.
                float result = base.Alpha * (1 - _elapsed / _period);
                return result >= 0 ? result : 0;
            }
            set
            {
                base.Alpha = value;
            }
        }

        public override void Reset()
        {
            _elapsed = 0;
            base.Reset();
        }
    }
}
