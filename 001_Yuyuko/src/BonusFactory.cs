/*
 * Builds bonus entities from a BonusScript. With no "type" property it makes a ScriptableBonus.
 * Otherwise it asks each plugin resolver in the library in turn, takes the first non-null result,
 * and throws if none answers. SetUpBonus applies the scripted collision, behaviours, checks, event
 * actions, velocity and sprite. It runs on the default bonus and on resolver results that are
 * ScriptableEntity.
 */
using System;
using System.Collections.Generic;
using Yuyuko.Script;

namespace Yuyuko
{
    public class BonusFactory : EntityFactory
    {
        private BonusScript _script;

        public BonusFactory (BonusScript script)
        {
            this._script = script;
        }

        public override Entity CreateEntity(Entity parent, Vector position)
        {
            string type = (this._script.Properties.ContainsKey("type")) ?
                this._script.Properties["type"]
                : null;

            if (type == null)
                return this.ResolveDefault(parent, position);

            // Resolver order matters: the first resolver to return an entity wins, and later
            // resolvers are not asked.
            foreach (PluginBonusResolver resolver in GameContext.Current.Library.BonusResolvers)
            {
                Entity resolved = resolver.ResolveBonus(this._script, parent, position);
                if (resolved != null)
                {
                    // A resolved entity that is not a ScriptableEntity is returned exactly as the
                    // resolver built it, without the scripted set-up.
                    if (resolved is ScriptableEntity)
                        this.SetUpBonus(resolved as ScriptableEntity);
                    return resolved;
                }
            }

            throw new Exception("Unknown bonus type " + type);
        }

        /// <summary>
        /// Applies the scripted collision, behaviours, checks, events, velocity and sprite to a bonus.
        /// </summary>
        /// <param name="bonus">The bonus to set up</param>
        private void SetUpBonus(ScriptableEntity bonus)
        {
            // Every part is built against this bonus, so each created bonus gets its own
            // collidable, behaviours, checks, actions and drawable.
            bonus.SetCollidable(this._script.Collide.GetCollidable(bonus));
            foreach (ActionScript behaviour in this._script.Behaviours)
            {
                bonus.AddBehaviour(behaviour.GetActionFactory().GetBehaviour(bonus));
            }
            foreach (CheckScript check in this._script.Checks)
            {
                bonus.AddCheck(check.GetCheckFactory().GetCheck(bonus));
            }
            foreach (string eventType in this._script.Events.Keys)
            {
                // The event type is registered before its actions are attached. A type whose
                // action list is empty is still registered.
                bonus.AddEvent(eventType);
                List<ActionScript> events = this._script.Events[eventType];
                foreach(ActionScript action in events)
                {
                    bonus.AddEventAction(eventType, action.GetActionFactory().GetAction(bonus));
                }
            }

            bonus.Velocity = this._script.Velocity.GetVector();
            
            bonus.SetDrawable(this._script.Sprite.GetDrawable(bonus));
        }

        /// <summary>
        /// Creates a generic ScriptableBonus instance.
        /// </summary>
        /// <param name="parent">The entity's parent</param>
        /// <param name="position">The initial spawn point</param>
        /// <returns>A populated ScriptableBonus object</returns>
        private Entity ResolveDefault(Entity parent, Vector position)
        {
            ScriptableBonus result = new ScriptableBonus(parent, position);
            this.SetUpBonus(result);
            return result;
        }
    }
}
