/*
 * Effect that draws its sprite through a PulsateModifier at the parent's position in the overlay
 * pass and removes itself after a set lifetime.
 */
namespace Yuyuko.Effects
{
    public class PulsateEffect : EntityEffect
    {
        private float _elapsed;
        private float _lifetime;
        private IDrawable _drawable;

        public PulsateEffect(Entity parent, IDrawable drawable, float period, float lifetime) : base(parent)
        {
            _elapsed = 0;
            _lifetime = lifetime;
            _drawable = new PulsateModifier(drawable, period);
        }

        public override void Logic(float duration, float time)
        {
            _elapsed += duration;
            // Removal is requested only once elapsed strictly exceeds lifetime, and base logic
            // still runs on that frame.
            if (_elapsed > _lifetime)
            {
                GameState.Current.RemoveEntity(this);
            }
            base.Logic(duration, time);
        }

        public override void DrawOverlay(float duration, float time)
        {
            _drawable.Draw(Parent.Position, duration, time);
            base.Draw(duration, time);
        }
    }
}
