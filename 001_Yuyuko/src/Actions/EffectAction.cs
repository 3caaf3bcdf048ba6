/*
 * Each Logic call builds a new effect from the factory and registers it with the current game
 * state, placed at the target's position or at Vector.Empty when no target was given.
 */
using System;

namespace Yuyuko.Actions
{
    public class EffectAction : Action
    {
        private EffectFactory _effect;

        private ITarget _target;

        public EffectAction(Entity parent, EffectFactory effect, ITarget target) : base(parent) 
        {
            this._effect = effect;

            this._target = target;
        }

        public override void Logic(float duration)
        {
            GameState.Current.RegisterEffect(_effect.GetEffect(Parent, _target != null ? _target.GetTargetPosition() : Vector.Empty));
        }
    }
}
