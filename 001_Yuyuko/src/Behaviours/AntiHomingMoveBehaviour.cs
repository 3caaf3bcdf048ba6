/*
 * Steers the parent away from a target entity. Each tick the heading turns toward the direction
 * that points from the target to the parent, by at most turnAngle degrees per second, and the
 * speed is reset to a fixed value. A null target removes the behaviour, and an inactive target
 * leaves the velocity as it is.
 */
using System;

using Yuyuko.Script;

namespace Yuyuko.Behaviours
{
    public class AntiHomingMoveBehaviour : Behaviour
    {
        protected int _speed;
        protected int _turnAngle;
        protected Entity _target;

        public AntiHomingMoveBehaviour(Entity parent, Entity target, int speed, int turnAngle) : base(parent)
        {
            _speed = speed;
            _turnAngle = turnAngle;
            _target = target;
        }

        /// <summary>
        /// Logic tick. Steer away from the target.
        /// </summary>
        /// <param name="time"></param>
        public override void Logic(float duration, float time)
        {
            if (_target == null)
            {
                Parent.RemoveBehaviour(this);
            }
            else if (_target.Active)
            {
                // The vector runs from the target to the parent, so this is the heading that flees
                // the target.
                float enemyAngle = (Parent.Position - _target.Position).Angle;
                float difference = enemyAngle - Parent.Velocity.Angle;

                //Fix for boundary conditions where two angles could be very close with opposite signs...
                if (difference > 180)
                    difference -= 360;

                // Wrapping brings the difference into -180..180 so the turn takes the short way;
                // e.g. 350 minus 10 gives 340, which wraps to -20, a turn of 20 degrees the
                // negative way.
                if (difference < -180)
                    difference += 360;

                float newAngle = Parent.Velocity.Angle;
                float turnAmount = _turnAngle * duration;

                // When the gap is within one tick's turn, the heading snaps to the flee angle;
                // e.g. a 5 degree gap with turnAngle 90 and duration 0.1 allows 9 degrees.
                if (Math.Abs(difference) <= turnAmount)
                {
                    newAngle = enemyAngle;
                }
                else if (difference < turnAmount)
                {
                    newAngle = Parent.Velocity.Angle - turnAmount;
                }
                else if (difference > turnAmount)
                {
                    newAngle = Parent.Velocity.Angle + turnAmount;
                }

                Parent.Velocity = Vector.CreatePolar(_speed, newAngle);
            }

            base.Logic(duration, time);
        }
    }
}
