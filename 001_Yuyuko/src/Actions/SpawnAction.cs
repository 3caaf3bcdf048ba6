/*
 * Creates an enemy from the library entry named by the enemy string, at the target's current
 * position, with this action's parent as its parent, then tags it, attaches an extra behaviour and
 * registers it with the current game state.
 */
using System;

namespace Yuyuko.Actions
{
    public class SpawnAction : Action
    {
        private string _enemy;

        private ITarget _position;

        private string _tag;

        private ActionFactory _behaviour;

        public SpawnAction(Entity parent, string enemy, ActionFactory behaviour, ITarget position, string tag)
            : base(parent)
        {
            _enemy = enemy;
            _position = position;
            _behaviour = behaviour;
            _tag = tag;
        }

        public override void Logic(float duration)
        {
            base.Logic(duration);

            Entity newEnemy = GameContext.Current.Library.Enemies[_enemy].GetFactory().CreateEntity(Parent, _position.GetTargetPosition());
            if (_tag != null)
            {
                newEnemy.Tag = _tag;
            }

            if (_behaviour != null)
            {
                // The behaviour factory receives the spawned enemy, not this action's parent, so
                // the behaviour acts on the new entity; registration follows only after tag and
                // behaviour are set.
                newEnemy.AddBehaviour(_behaviour.GetBehaviour(newEnemy));
            }

            GameState.Current.RegisterEnemy(newEnemy);
        }
    }
}
