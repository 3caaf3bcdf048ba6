/*
 * Behaviour that forwards each logic tick's duration and time unchanged to the movement plan it
 * was given.
 */
namespace Yuyuko.Behaviours
{
    public class MovementPlanBehaviour: Behaviour
    {
        private MovementPlan _plan;

        public MovementPlanBehaviour(Entity parent, MovementPlan plan)
            : base(parent)
        {
            _plan = plan;
        }

        public override void Logic(float duration, float time)
        {
            _plan.Logic(duration, time);
        }
    }
}
