
/*
 * Shows a sprite at a fixed position, wrapped in a FadeOutModifier for the given period, and
 * removes itself from the current game state once that period has passed. Elapsed time is counted
 * in Draw rather than in Logic, so only time spent being drawn counts toward removal.
 */
namespace Yuyuko.Effects
{
    public class FadeOutEffect : PositionEffect
    {
        IDrawable _sprite;
        float _period;
        float _elapsed;

        public FadeOutEffect(Entity parent, IDrawable sprite, float period)
            : this(parent.Position, sprite, period)
        {
        }

        public FadeOutEffect(Vector position, IDrawable sprite, float period)
            : base(position)
        {
            _sprite = new FadeOutModifier(sprite, period);
            _period = period;
        }

        public override void Draw(float duration, float time)
        {
            _sprite.Draw(Position + GameContext.Current.Offset, duration, time);
            _elapsed += duration;

            base.Draw(duration, time);
        }

        public override void Logic(float duration, float time)
        {
            if (_elapsed >= _period)
                GameState.Current.RemoveEntity(this);
            
            base.Logic(duration, time);
        }
    }
}
