/*
 * Entities for visual effects, with an extra DrawOverlay hook that does nothing unless overridden.
 * EntityEffect attaches to a parent entity and starts at its position. PositionEffect is placed at
 * a given point under GameContext.Current.Root.
 */
namespace Yuyuko
{
    public class Effect : Entity
    {
        public Effect()
            : base()
        {
        }

        protected Effect(Vector position)
            : base(GameContext.Current.Root, position)
        {
        }

        protected Effect(Entity parent)
            : base(parent)
        {
        }

        public virtual void DrawOverlay(float duration, float time)
        {
        }
    }

    public class EntityEffect : Effect
    {
        public EntityEffect(Entity parent)
            : base(parent)
        {
        }
    }

    public class PositionEffect : Effect
    {
        public PositionEffect(Vector position)
            : base(position)
        {
        }
    }
}
