using System;
using Yuyuko.Actions;
using Yuyuko.Script;

namespace Yuyuko.Behaviours
{
    /// <summary>
    /// Class for firing an action whenever a condition becomes true (edge triggered).
    /// </summary>
    public class ConditionalActionBehaviour : Behaviour
    {
        private IGenerator _condition;
        private Action _action;
        private bool _fired;

        public ConditionalActionBehaviour(Entity parent, IGenerator condition, Action action)
            : base(parent)
        {
            _action = action;
            _condition = condition;
            _fired = false;
        }

        public override void Logic(float duration, float time)
        {
            // The latch follows the condition, so each rise from false to true fires once.
            bool condition = _condition.GetBool();
            if (!_fired && condition)
            {
                _action.Logic(duration);
            }
            _fired = condition;
        }

        public override void Reset()
        {
            _fired = false;
        }
    }

    /// <summary>
    /// Class for firing an action at a specific interval (and recording the
    /// ferocity).
    /// </summary>
    public class PeriodicActionBehaviour : Behaviour
    {
        private float _period;
        private float _elapsed;
        private Action _action;

        public PeriodicActionBehaviour(Entity parent, float period, Action action)
            : base(parent)
        {
            _period = period;
            _action = action;
            // Starting elapsed at one full period makes the action fire on the first frame that
            // adds any time.
            _elapsed = period;
        }

        public override void Logic(float duration, float time)
        {
            _elapsed += duration;
            if (_elapsed > _period)
            {
                // The overrun past the period is passed to the action; with period 0.5 and elapsed
                // 0.7 it gets 0.2.
                float ferocity = _elapsed - _period;
                _action.Logic(ferocity);
                // Only one period is removed per frame, so a long frame fires once and catches up
                // over later frames.
                _elapsed -= _period;
            }
        }

        public override void Reset()
        {
            _elapsed = _period;
            base.Reset();
        }
    }
}
