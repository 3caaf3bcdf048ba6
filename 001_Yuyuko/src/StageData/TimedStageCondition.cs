/*
 * Stage condition that holds once the target event has triggered more often than the parent event
 * and more than the period has passed since the target completed.
 */
namespace Yuyuko.StageData
{
    /// <summary>
    /// Condition for occuring after a target condition, but with an additional
    /// offset.
    /// </summary>
    public class TimedStageCondition : StageCondition
    {
        private float _period;
        private StageEvent _target;
        private StageEvent _parent;

        public TimedStageCondition(StageEvent parent, StageEvent target, float period)
        {
            _period = period;
            _target = target;
            _parent = parent;
        }

        public override bool CheckCondition(float time)
        {
            if (_target.TriggeredCount > _parent.TriggeredCount)
            {
                if (time > _target.CompletedTime + _period)
                {
                    // Records when the condition was met. For example, a target completed at 10
                    // with a period of 2 makes the condition hold at any time after 12.
                    _completedTime = time;
                    return true;
                }
            }
            return false;
        }

    }
}
