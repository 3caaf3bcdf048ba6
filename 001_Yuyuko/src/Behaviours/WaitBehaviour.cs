using System;
using Yuyuko;

namespace Yuyuko.Behaviours
{
    /// <summary>
    /// Runs an action after period has elapsed
    /// </summary>
    public class WaitBehaviour : Behaviour
    {
        /// <summary>
        /// Time is in seconds, the same unit as the frame duration that is added to _elapsed.
        /// </summary>
        private float _period;
        private float _elapsed;
        private Action _action;
        private bool _fired;

        public WaitBehaviour(Entity parent, float period, Action action)
            : base(parent)
        {
            _period = period;
            _action = action;
            _elapsed = 0;
            _fired = false;
        }

        /// <summary>
        /// Performs any processing logic for this entity
        /// </summary>
        /// <param name="duration">length of the frame in seconds</param>
        /// <param name="time">current frame timestamp in seconds</param>
        public override void Logic(float duration, float time)
        {
            // Counting keeps going after firing, but _fired stops the action from running a second
            // time until Reset.
            _elapsed += duration;
            // Strictly greater: with a period of 0.1 and frames of 0.05, the action fires on the
            // third frame, at 0.15.
            if (!_fired && _elapsed > _period)
            {
                // Passes on the overshoot so the action can catch up; in the example above the
                // excess is 0.15 - 0.1 = 0.05.
                float excess = _elapsed - _period;
                _action.Logic(excess);
                _fired = true;
            }
        }

        public override void Reset()
        {
            _elapsed = 0;
            _fired = false;
            base.Reset();
        }

    }
}
