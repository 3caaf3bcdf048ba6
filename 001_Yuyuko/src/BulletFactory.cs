/*
 * Builds a ScriptableBullet from a BulletScript. The collision shape, behaviours, checks, named
 * event actions and per-state sprites and behaviours are each made by their own script factory
 * against the new entity. The base sprite and damage are set last. Every call returns a fresh
 * entity with its own objects, so bullets share no per-entity state.
 */
using System.Collections.Generic;
using Yuyuko.Script;

namespace Yuyuko
{
    public class BulletFactory : EntityFactory
    {
        private BulletScript _script;

        public BulletFactory(BulletScript script)
        {
            _script = script;
        }

        public override Entity CreateEntity(Entity parent, Vector position)
        {
            ScriptableBullet entity = new ScriptableBullet(parent, position);

            entity.SetCollidable(_script.Collide.GetCollidable(entity));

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
                // The event name is registered first and then each action is attached under it, so
                // a name with an empty action list still exists on the entity.
                entity.AddEvent(eventName);
                List<ActionScript> actions = _script.Events[eventName];
                foreach (ActionScript actionScript in actions)
                {
                    entity.AddEventAction(eventName, actionScript.GetActionFactory().GetAction(entity));
                }
            }

            foreach (KeyValuePair<string, EntityStateScript> state in _script.States)
            {
                // The state takes its name from the script's Name, not from the dictionary key.
                EntityState entityState = entity.AddState(state.Value.Name);

                // This transplants the sprite and behaviours from the sprite script into the class
                entityState.SetDrawable(state.Value.Sprite.GetDrawable(entity));

                foreach (ActionScript actionScript in state.Value.Behaviours)
                {
                    entityState.AddBehaviour(actionScript.GetActionFactory().GetBehaviour(entity));
                }
            }

            entity.SetDrawable(_script.Sprite.GetDrawable(entity));

            entity.SetDamage(_script.Damage);

            return entity;
        }
    }
}
