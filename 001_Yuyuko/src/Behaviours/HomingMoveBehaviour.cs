/*
 * Steers the parent toward a target each frame by turning its heading, in degrees as the 180/360
 * wrap shows, by at most a set rate per unit of duration, and sets its speed back to a fixed
 * value. When the target is null the behaviour removes itself from the parent.
 */
using System;

namespace Yuyuko.Behaviours
{
    public class HomingMoveBehaviour : Behaviour
    {
        protected int _speed;

        protected int _turnAngle;

        protected ITarget _target;

        public HomingMoveBehaviour(Entity parent, ITarget target, int speed, int turnAngle)
            : base(parent)
        {
            this._speed = speed;
            this._turnAngle = turnAngle;
            this._target = target;
        }

        public override void Logic(float duration, float time)
        {
            if (_target == null)
            {
                // Force de-linking of target
                Parent.RemoveBehaviour(this);
            }
            else if (_target.GetTarget().Active)
            {
                // determine desired angle
                float toTarget = _target.GetTargetDirection(Parent.Position).Angle;
                float heading = Parent.Velocity.Angle;

                // compute turn amount
                float turnAmount = toTarget - heading;
                if (turnAmount > 180)
                {
                    turnAmount -= 360;
                }
                if (turnAmount < -180)
                {
                    turnAmount += 360;
                }

                float newAngle = Parent.Velocity.Angle;

                // may the player move instantly?
                float turnRate = _turnAngle * duration;
                if (turnRate >= 360       // instant speed
                    || Math.Abs(turnAmount) <= turnRate) // Insignificant amount, target lock
                {
                    newAngle = toTarget;
                }
                else if (turnAmount < turnRate) // only allow a small portion of the turn
                {
                    newAngle = Parent.Velocity.Angle - turnRate;
                }
                else if (turnAmount > turnRate) // only allow a small portion of the turn
                {
                    newAngle = Parent.Velocity.Angle + turnRate;
                }


                // change velocity
                Parent.Velocity = Vector.CreatePolar(_speed, newAngle);

            }
            // The base logic runs on every path, including after the behaviour has removed itself.
            base.Logic(duration, time);
        }
    }
}
