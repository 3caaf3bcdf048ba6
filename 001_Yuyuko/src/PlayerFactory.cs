/*
 * Builds player entities from a player script. A script with no type gets a standard player, set
 * up directly from the script. A typed script is offered to each plugin resolver from the library
 * in turn, and the first non-null result is returned; if none matches, an exception names the
 * missing type.
 */
using System;
using System.Collections.Generic;
using Yuyuko.Behaviours;
using Yuyuko.Script;

namespace Yuyuko
{
    public class PlayerFactory : EntityFactory
    {
        private PlayerScript _script;

        public PlayerFactory(PlayerScript script)
        {
            this._script = script;
        }

        public override Entity CreateEntity(Entity parent, Vector position)
        {
            // case null is matched before default whatever their order in the switch, so an
            // untyped script never reaches the resolvers.
            switch (_script.Type)
            {
                default:
                    foreach (PluginPlayerResolver resolver in GameContext.Current.Library.PlayerResolvers)
                    {
                        PlayerEntity result = resolver.ResolvePlayer(_script, parent, position);
                        if (result != null)
                        {
                            return result;
                        }
                    }

                    throw new Exception(String.Format("Player type {0} not found", _script.Type));

                case null:
                    return ResolveStandardPlayer(parent, position);
            }
        }

        /// <summary>
        /// Setup runs in this order: collidable, behaviours, checks, events, then drawable; each
        /// factory is asked for a new object bound to this player.
        /// </summary>
        public void SetupPlayer(PlayerEntity player)
        {
            player.SetCollidable(_script.Collide.GetCollidable(player));

            foreach (ActionScript action in _script.Behaviours)
            {
                player.AddBehaviour(action.GetActionFactory().GetBehaviour(player));
            }

            foreach (CheckScript check in _script.Checks)
            {
                player.AddCheck(check.GetCheckFactory().GetCheck(player));
            }

            List<ActionScript> list;
            foreach (string eventName in _script.Events.Keys)
            {
                // Each event is added before its actions are attached to it, in list order.
                player.AddEvent(eventName);
                list = _script.Events[eventName];

                foreach (ActionScript act in list)
                {
                    player.AddEventAction(eventName, act.GetActionFactory().GetAction(player));
                }
            }

            player.SetDrawable(_script.Sprite.GetDrawable(player));                
        }

        private PlayerEntity ResolveStandardPlayer(Entity parent, Vector position)
        {
            PlayerEntity standardPlayer = new PlayerEntity(parent, position);
            SetupPlayer(standardPlayer);
            return standardPlayer;
        }
        
    }
}
