/*
 * Draws a sprite that rotates over time at its parent entity's position. It queues itself for
 * removal once the parent is no longer active.
 */
namespace Yuyuko.Effects
{
    using Script;

    public class RotateEffect : EntityEffect
    {
        private IDrawable _sprite;

        public RotateEffect(Entity parent, IDrawable sprite, float speed) : base(parent) {
            // All rotation is left to the TimedRotateModifier wrapper; this class only supplies
            // the draw position.
            _sprite = new TimedRotateModifier(parent,sprite, speed);
        }

        public override void Logic(float duration, float time)
        {
            if (!Parent.Active)
            {
                GameState.Current.RemoveEntity(this);
            }
        }

        public override void Draw(float duration, float time)
        {
            _sprite.Draw(Parent.Position + GameContext.Current.Offset, duration, time);
        }
    }
}
