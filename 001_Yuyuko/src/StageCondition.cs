/*
 * Base for stage conditions; CompletedTime returns a field subclasses set, 0 until then.
 */
namespace Yuyuko
{
    public abstract class StageCondition
    {
        protected float _completedTime;

        public abstract bool CheckCondition(float time);
        public virtual float CompletedTime { get { return _completedTime; } }
    }
}
