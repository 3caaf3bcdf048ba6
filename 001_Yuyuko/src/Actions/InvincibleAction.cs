/*
 * Each time it runs, sets the target entity's Invincible flag from a boolean generator. A null
 * target, or one that is not a ScriptableEntity, is skipped.
 */
using System;
using Yuyuko.Script;

namespace Yuyuko.Actions
{
    public class InvincibleAction : Action
    {
        private IGenerator _condition;
        private ITarget _target;

        public InvincibleAction(Entity parent, IGenerator condition, ITarget target)
            : base(parent)
        {
            _condition = condition;
            _target = target;
        }

        public override void Logic(float duration)
        {
            // The target is asked for its entity on every run, not at construction, so each run
            // uses whatever the target returns at that moment.
            Entity targetEntity = _target.GetTarget();
            if (targetEntity != null)
            {
                if (targetEntity is ScriptableEntity)
                    (targetEntity as ScriptableEntity).Invincible = _condition.GetBool();
            }
        }
    }
}
