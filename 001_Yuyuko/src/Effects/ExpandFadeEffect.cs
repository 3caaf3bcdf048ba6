namespace Yuyuko.Effects
{
    /// <summary>
    /// Class <c>ExpandFadeEffect</c> defines a sprite effect that expands and fades out over a
    /// given period.
    /// </summary>
    public class ExpandFadeEffect : PositionEffect
    {
        private IDrawable _sprite;
        private float _period;
        private float _elapsed;

        /// <summary>
        /// Creates an instance of an ExpandFadeEffect object.
        /// </summary>
        /// <param name="parent">The entity that owns the effect, the effect will start at the same position.</param>
        /// <param name="sprite">The sprite to use for the effect</param>
        /// <param name="period">The time, in seconds, to show the sprite over</param>
        public ExpandFadeEffect (Entity parent, IDrawable sprite, float period)
            : this (parent.Position, sprite, period) { }

        /// <summary>
        /// Creates an instance of an ExpandFadeEffect object.
        /// </summary>
        /// <param name="position">The position to draw the effect at</param>
        /// <param name="sprite">The sprite to use for the effect</param>
        /// <param name="period">The time, in seconds, to show the sprite over</param>
        public ExpandFadeEffect (Vector position, IDrawable sprite, float period)
            : base (position)
        {
            // The wrapper keeps its own clock, advanced by its Draw calls, separately from
            // _elapsed here.
            this._sprite = new ExpandFadeModifier(sprite, period);
            this._period = period;
        }

        /// <summary>
        /// The draw method
        /// </summary>
        /// <param name="duration">The time elapsed since the last call to Logic()</param>
        /// <param name="time">The game time the frame started on</param>
        public override void Draw(float duration, float time)
        {
            _sprite.Draw(this.Position + GameContext.Current.Offset, duration, time);
            // Time is counted in Draw, not Logic, so an effect that is never drawn is never
            // removed.
            this._elapsed += duration;
            base.Draw(duration, time);
        }

        /// <summary>The logic method for the effect.</summary>
        /// <param name="duration">The time since the last call to logic</param>
        /// <param name="time">The game time this tick started, in seconds</param>
        public override void Logic(float duration, float time)
        {
            // Removal happens on the first Logic after the period ends; base.Logic still runs in
            // that tick.
            if (this._elapsed >= this._period)
            {
                GameState.Current.RemoveEntity(this);
            }
            
            base.Logic(duration, time);
        }
    }

    /// <summary>Class <c>ExpandFadeModifier</c> defines a fading and expanding IDrawable wrapper</summary>
    public class ExpandFadeModifier : DrawModifier
    {
        private float _period;
        private float _elapsed;

        /// <summary>The alpha of the object</summary>
        public override float Alpha
        {
            get
            {
                // Alpha falls linearly to zero over the period; halfway through it is half the
                // base alpha.
                return base.Alpha * (1 - (_elapsed / _period));
            }
            set
            {
                base.Alpha = value;
            }
        }

        /// <summary>The height of the object</summary>
        public override float Height
        {
            get
            {
                // Size grows linearly to twice the base; halfway through it is 1.5 times.
                return base.Height *(1 + (_elapsed / _period));
            }
        }

        /// <summary>The width of the object</summary>
        public override float Width
        {
            get
            {
                return base.Width * (1 + (_elapsed / _period));
            }
        }

        /// <summary>
        /// Constructs a new ExpandFadeModifier.
        /// </summary>
        /// <param name="target">The <c>IDrawable</c> to wrap</param>
        /// <param name="period">The time to expand and fade over</param>
        public ExpandFadeModifier (IDrawable target, float period)
            : base (target)
        {
            this._period = period;
            this._elapsed = 0;
        }

        /// <summary>
        /// The draw method
        /// </summary>
        /// <param name="duration">The time elapsed since the last call to Logic()</param>
        /// <param name="time">The game time the frame started on</param>
        public override void Draw(Vector position, float duration, float time)
        {
            // Time advances before drawing, so the first frame is already partly expanded and
            // faded.
            this._elapsed += duration;
            base.Draw(position, duration, time);
        }
    }
}
