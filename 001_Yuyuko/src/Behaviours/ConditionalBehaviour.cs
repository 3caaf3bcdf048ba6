/*
 * Runs a wrapped behaviour only while a generator's condition is true. It resets that behaviour on
 * each change from false to true, so every new stretch starts it fresh. While the condition is
 * false, the inner Logic is not called at all.
 */
using Yuyuko.Script;

namespace Yuyuko.Behaviours
{
    public class ConditionalBehaviour : Behaviour
    {
        IGenerator _condition;
        Behaviour _behaviour;
        bool _conditionMet;

        public ConditionalBehaviour(Entity parent, IGenerator condition, Behaviour behaviour)
            : base(parent)
        {
            _behaviour = behaviour;
            _condition = condition;
            _conditionMet = false;
        }

        public override void Logic(float duration, float time)
        {
            if (_condition.GetBool())
            {
                // This fires only on the first true tick after a false one, so Reset runs before
                // that stretch's first Logic call.
                if (!_conditionMet)
                {
                    _conditionMet = true;
                    _behaviour.Reset();
                }

                _behaviour.Logic(duration, time);                
            }
            else
            {
                _conditionMet = false;
            }
        }
    }
}
