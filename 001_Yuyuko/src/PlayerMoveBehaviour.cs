/*
 * Moves the parent every frame by the directional control degrees, scaled by speed and by frame
 * duration.
 */
namespace Yuyuko
{
    public class PlayerMoveBehaviour : Behaviour
    {
        public PlayerMoveBehaviour(Entity parent, float speed)
            : base(parent)
        {
            _speed = speed;
        }

        float _speed;

        public override void Logic(float duration, float time)
        {
            base.Logic(duration, time);

            float dx = Control.GetControlDegree(Controls.Right) - Control.GetControlDegree(Controls.Left);
            float dy = Control.GetControlDegree(Controls.Up) - Control.GetControlDegree(Controls.Down);

            // Example: with right at 1, left at 0, speed 100 and duration 0.02, the parent moves 2
            // units right, and opposing inputs cancel out.
            Parent.Position = Parent.Position + Vector.CreateCartesian(dx, dy) * _speed * duration;
        }
    }
}
