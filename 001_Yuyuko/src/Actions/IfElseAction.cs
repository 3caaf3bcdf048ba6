/*
 * Jumps the current stage to one of two labels, picking one by a condition that is evaluated again
 * on every Logic call.
 */
using System;
using Yuyuko.Script;

namespace Yuyuko.Actions
{
    class IfElseAction : Action
    {
        private string _trueLabel;

        private string _falseLabel;

        private IGenerator _condition;

        public IfElseAction(Entity parent, string trueLabel, string falseLabel, IGenerator condition) : base(parent) 
        {
            this._trueLabel = trueLabel;
            this._falseLabel = falseLabel;
            this._condition = condition;
        } 

        public override void Logic(float duration)
        {
            // The condition is read when the action runs, not at construction, so a generator
            // whose value changes can send the stage to different labels on different runs.
            if (_condition.GetBool())
            {
                GameState.Current.GameStage.Goto(_trueLabel);
            }
            else
            {
                GameState.Current.GameStage.Goto(_falseLabel);
            }
        }
    }
}
