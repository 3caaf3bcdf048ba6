/*
 * Shows a sprite that fades in over a period at a fixed position, and removes itself from the game
 * state once that period has passed.
 */
namespace Yuyuko.Effects
{
    public class FadeInEffect : PositionEffect
    {
        private IDrawable _sprite;

        private float _period;

        private float _elapsed;

        public FadeInEffect(Entity parent, IDrawable sprite, float period)
            : this(parent.Position, sprite, period)
        {

        }

        public FadeInEffect(Vector position, IDrawable sprite, float period)
            : base(position)
        {
            _sprite = new FadeInModifier(sprite, period);
            _period = period;
        }

        public override void Draw(float duration, float time)
        {
            _sprite.Draw(this.Position + GameContext.Current.Offset, duration, time);
            // Elapsed time grows only in Draw, so the removal in Logic follows drawn time; an
            // effect that is never drawn stays registered.
            _elapsed += duration;

            base.Draw(duration, time);
        }

        public override void Logic(float duration, float time)
        {
            if (_elapsed >= _period)
            {
                GameState.Current.RemoveEntity(this);
            }
            base.Logic(duration, time);
        }
    }
}
