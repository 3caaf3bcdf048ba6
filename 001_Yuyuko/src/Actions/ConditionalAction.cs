/*
 * Wraps another action and passes each logic call, with the same duration, to it only when the
 * condition generator's boolean value is true at that moment.
 */
using System;
using Yuyuko.Script;

namespace Yuyuko.Actions
{
    public class ConditionalAction: Action
    {
        private IGenerator _condition;
        private Action _action;

        public ConditionalAction(Entity parent, IGenerator condition, Action action)
            : base(parent)
        {
            _condition = condition;
            _action = action;
        }

        public override void Logic(float duration)
        {
            if (_condition.GetBool())
                _action.Logic(duration);
        }
    }
}
