/*
 * Pulls an entity toward a target by adding acceleration to its velocity each frame. The new speed
 * is capped at an optional maximum, and the pull works only within an optional radius.
 */
namespace Yuyuko.Behaviours
{
    using Script;

    public class GravityBehaviour : Behaviour
    {
        private ITarget _target;
        private IGenerator _maxSpeed;
        private IGenerator _acceleration;
        private IGenerator _radius;

        public GravityBehaviour(Entity parent, ITarget target, IGenerator maxSpeed, 
            IGenerator acceleration, IGenerator radius)
            : base(parent)
        {
            _target = target;
            _maxSpeed = maxSpeed;
            _acceleration = acceleration;
            _radius = radius;
        }

        public override void Logic(float duration, float time)
        {
            Entity target = _target.GetTarget();
            // A null radius, or the root as target, means there is no range limit. Otherwise the
            // pull applies only while the distance is at most the radius.
            if (_radius == null || target == GameContext.Current.Root || (target.Position - Parent.Position).Length <= _radius.GetNumber())
            {
                // Example: an acceleration of 120 over a 0.05 s frame adds a vector of length 6
                // along the target direction.
                Vector accelerationVector = Vector.CreatePolar(_acceleration.GetNumber() * duration, _target.GetTargetDirection(Parent.Position).Angle);
                Vector nextSpeed = Parent.Velocity + accelerationVector;
                // The cap keeps the new direction and sets the length to the maximum; a null max
                // speed leaves the speed unbounded.
                if (_maxSpeed != null && nextSpeed.Length > _maxSpeed.GetNumber())
                {
                    nextSpeed = Vector.CreatePolar(_maxSpeed.GetNumber(), nextSpeed.Angle);
                }
                Parent.Velocity = nextSpeed;
            }
        }
    }
}
