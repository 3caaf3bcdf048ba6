using Yuyuko.Actions;

namespace Yuyuko.Behaviours
{
    /// <summary>
    /// Class for adding a time cap to any other behaviour, which runs for a limited time.
    /// </summary>
    public class TimeLimitBehaviour : Behaviour
    {
        private float _wait;
        private float _elapsed;
        private Behaviour _behaviour;

        /// <summary>
        /// Create a new time limit around the specified behaviour.
        /// </summary>
        /// <param name="parent">The entity to attach the behaviour to.</param>
        /// <param name="wait">The time to wait before cutting off behaviour.</param>
        /// <param name="behaviour">The behaviour to attach to.</param>
        public TimeLimitBehaviour(Entity parent, float wait, Behaviour behaviour)
            : base(parent)
        {
            _wait = wait;
            _elapsed = 0;
            _behaviour = behaviour;
        }

        /// <summary>
        /// The logic for this behaviour.
        /// </summary>
        /// <param name="duration">The time elapsed since the last logic frame.</param>
        /// <param name="time">The current time.</param>
        public override void Logic(float duration, float time)
        {
            _elapsed += duration;
            // Inclusive, so the frame that reaches the wait exactly still runs.
            if (_elapsed <= _wait)
            {
                _behaviour.Logic(duration, time);
            }
        }

        /// <summary>
        /// Reset the behaviour.
        /// </summary>
        public override void Reset()
        {
            _elapsed = 0;
            // Resetting also resets the wrapped behaviour so its own timers restart too.
            _behaviour.Reset();
        }	
    }
}
