/*
 * Spawns one projectile per Logic call from a factory, placing it at a source position and sending
 * it at a fixed speed along the direction a target gives from that source. Projectiles fired by a
 * player entity are registered as shots, all others as enemy bullets.
 */
using System;

namespace Yuyuko.Actions
{
    public class FireAction : Action
    {
        private float _speed;
        private EntityFactory _bulletFactory;
        private ITarget _target;
        private ITarget _source;
        private String _tag;

        /// <summary>
        /// Uses the parent entity itself as the firing source.
        /// </summary>
        public FireAction(Entity parent, float speed, EntityFactory bulletFactory, ITarget target, String tag)
            : this(parent, speed, bulletFactory, target, new EntityTarget(parent), tag)
        {
        }

        public FireAction(Entity parent, float speed, EntityFactory bulletFactory, ITarget target, ITarget source, String tag)
            : base(parent)
        {
            _speed = speed;
            _bulletFactory = bulletFactory;
            _target = target;
            _source = source;
            _tag = tag;
        }

        public override void Logic(float duration)
        {
            Vector source = _source.GetTargetPosition();
            Vector targetDirection = _target.GetTargetDirection(source);
            // The projectile starts one frame's travel ahead of the source: with speed 200 and
            // duration 0.016 it appears 3.2 units along the aim angle.
            Vector startPosition = source + Vector.CreatePolar(duration * _speed, targetDirection.Angle);
            Vector velocity = Vector.CreatePolar(_speed, targetDirection.Angle);

            Entity entity = _bulletFactory.CreateEntity(Parent, startPosition);
            entity.Velocity = velocity;

            // A null tag keeps whatever tag the factory gave the entity.
            if (_tag != null)
            {
                entity.Tag = _tag;
            }

            if (Parent is PlayerEntity)
            {
                GameState.Current.RegisterShot(entity);
            }
            else
            {
                GameState.Current.RegisterBullet(entity);
            }
        }
    }
}
