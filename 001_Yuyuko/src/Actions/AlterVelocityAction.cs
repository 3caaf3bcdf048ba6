/*
 * Changes the velocity of a target entity, which is the parent itself unless another target is
 * given, on each logic tick. A vector is added first, then the speed and then the heading are
 * shifted by generator values; each step is skipped when its input is null.
 */
using System;

using SdlDotNet.Core;

using Yuyuko.Script;

namespace Yuyuko.Actions
{
    public class AlterVelocityAction : Action
    {
        private IGenerator _speed, _angle;
        private VectorScript _velocity;
        private ITarget _target;

        public AlterVelocityAction(Entity parent, IGenerator speed, IGenerator angle, VectorScript velocity)
            : this(parent, speed, angle, velocity, new EntityTarget(parent))
        {
        }

        public AlterVelocityAction(Entity parent, IGenerator speed, IGenerator angle, VectorScript velocity, ITarget target)
            : base(parent)
        {
            _speed = speed;
            _angle = angle;
            _velocity = velocity;
            _target = target;
        }

        /// <summary>
        /// Logic tick. Action gets performed in this method.
        /// </summary>
        public override void Logic(float duration)
        {
            Entity e = _target.GetTarget();
            
            // A target that resolves to the root entity is left unchanged.
            if (e != GameContext.Current.Root)
            {
                if (_velocity != null)
                {
                    e.Velocity += _velocity.GetVector();
                }

                if (_speed != null)
                {
                    // Speed and angle are changed in polar form, keeping the other part; e.g.
                    // length 3 with a speed of 2 gives length 5 at the same angle. The angle step
                    // that follows then uses this new length.
                    e.Velocity = Vector.CreatePolar(e.Velocity.Length + _speed.GetNumber(), e.Velocity.Angle);
                }

                if (_angle != null)
                {
                    e.Velocity = Vector.CreatePolar(e.Velocity.Length, e.Velocity.Angle + _angle.GetNumber());
                }
            }
        }
    }
}
