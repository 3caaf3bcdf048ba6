/*
 * Behaviour that picks between two child behaviours each frame by comparing the parent's distance
 * to a target against a threshold drawn from a generator.
 */
using Yuyuko.Script;

namespace Yuyuko.Behaviours
{
    public class DistanceBehaviour : Behaviour
    {
        private ITarget _target;
        private IGenerator _distance;
        private Behaviour _inBehaviour;
        private Behaviour _outBehaviour;

        public DistanceBehaviour(Entity parent, ITarget target, IGenerator distance, Behaviour inBehaviour, Behaviour outBehaviour)
            : base(parent)
        {
            _target = target;
            _distance = distance;
            _inBehaviour = inBehaviour;
            _outBehaviour = outBehaviour;
        }

        public override void Logic(float duration, float time)
        {
            Vector targetPosition = _target.GetTargetPosition();
            float distance = (targetPosition - Parent.Position).Length;

            // The threshold is drawn again on every call; a distance equal to it counts as inside,
            // and when the chosen child is null nothing runs.
            if (distance > _distance.GetNumber())
            {
                if (_outBehaviour != null)
                {
                    _outBehaviour.Logic(duration, time);
                    return;
                }
            }
            else if (_inBehaviour != null)
            {
                _inBehaviour.Logic(duration, time);
            }
        }
    }
}
