/*
 * Spawns a batch of bonus entities of one named library type each time the action's Logic runs.
 * Each new bonus gets a fresh position from the target and, when set, the tag and a behaviour
 * built for that bonus, and is then registered with the current game state.
 */
using System;
using Yuyuko.Script;

namespace Yuyuko.Actions
{
    public class SpawnBonusAction : Action
    {
        private string _bonus;
        private IGenerator _count;
        private ITarget _position;
        private ActionFactory _behaviour;
        private string _tag;

        public SpawnBonusAction(Entity parent, string bonus, IGenerator count, ActionFactory behaviour, ITarget position, string tag)
            : base(parent)
        {
            this._bonus = bonus;
            this._count = count;
            this._position = position;
            this._behaviour = behaviour;
            this._tag = tag;
        }

        public override void Logic(float duration)
        {
            base.Logic(duration);

            // The count is a float drawn once per call, and the loop runs while i is below it. So
            // 2.5 spawns three bonuses (i = 0, 1, 2) and 0 or less spawns none.
            float count = this._count.GetNumber();
            Entity newBonus;
            for (int i = 0; i < count; i++)
            {
                newBonus = GameContext.Current.Library.Bonuses[this._bonus].GetFactory().CreateEntity(this.Parent, this._position.GetTargetPosition());
                if (this._tag != null)
                    newBonus.Tag = this._tag;
                if (this._behaviour != null)
                    newBonus.AddBehaviour(this._behaviour.GetBehaviour(newBonus));
                GameState.Current.RegisterBonus(newBonus);
            }
        }
    }
}
