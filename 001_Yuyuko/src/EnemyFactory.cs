/*
 * Builds a ScriptableEnemy from an EnemyScript in the same way as the bullet factory, but also
 * sets a tag, a starting velocity and health. The collision shape, behaviours, checks, event
 * actions, sprite and named states are each made by their script's factory against the new entity.
 */
using System.Collections.Generic;
using Yuyuko.Script;
using Yuyuko.Behaviours;

namespace Yuyuko
{
    public class EnemyFactory : EntityFactory
    {
        private EnemyScript _script;

        public EnemyFactory(EnemyScript script)
        {
            _script = script;
        }   

        public override Entity CreateEntity(Entity parent, Vector position)
        {
            ScriptableEnemy entity = new ScriptableEnemy(parent, position);

            entity.SetCollidable(_script.Collide.GetCollidable(entity));

            entity.Tag = _script.GetStringParam("tag", null);

            // The velocity comes from the script's vector description and is evaluated once, when
            // the enemy is created.
            entity.SetVelocity(_script.Velocity.GetVector());

            foreach (ActionScript actionScript in _script.Behaviours)
            {
                entity.AddBehaviour(actionScript.GetActionFactory().GetBehaviour(entity));
            }
            foreach (CheckScript checkScript in _script.Checks)
            {
                entity.AddCheck(checkScript.GetCheckFactory().GetCheck(entity));
            }

            foreach (string eventName in _script.Events.Keys)
            {
                // Each event name is registered before its actions are attached, so a name with an
                // empty action list still exists on the entity.
                entity.AddEvent(eventName);
                List<ActionScript> actions = _script.Events[eventName];
                foreach (ActionScript actionScript in actions)
                {
                    entity.AddEventAction(eventName, actionScript.GetActionFactory().GetAction(entity));
                }
            }

            entity.SetDrawable(_script.Sprite.GetDrawable(entity));

            entity.SetHealth(_script.Health);            

            foreach (KeyValuePair<string, EntityStateScript> state in _script.States)
            {
                // States take their name from the script's Name, not from the dictionary key.
                EntityState entityState = entity.AddState(state.Value.Name);

                // This transplants the sprite and behaviours from the sprite script into the class
                entityState.SetDrawable(state.Value.Sprite.GetDrawable(entity));

                foreach (ActionScript actionScript in state.Value.Behaviours)
                {
                    entityState.AddBehaviour(actionScript.GetActionFactory().GetBehaviour(entity));
                }
            }

            return entity;
        }
    }
}
