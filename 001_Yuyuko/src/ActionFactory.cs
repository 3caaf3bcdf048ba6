/*
 * Hands its one ActionScript, together with the parent entity it is given, to ActionResolver, so
 * every action and behaviour it makes comes from the same script.
 */
using System;


using Yuyuko.Script;
using System.Windows.Forms;

namespace Yuyuko
{
    /// <summary>
    /// Factory class for managing the creation of actions.
    /// </summary>
    public class ActionFactory
    {
        private ActionScript _script;

        public ActionFactory(ActionScript script)
        {
            _script = script;
        }

        public Action GetAction(Entity parent)
        {
            return ActionResolver.ResolveAction(_script, parent);
        }

        public Behaviour GetBehaviour(Entity parent)
        {
            return ActionResolver.ResolveBehaviour(_script, parent);
        }
    }
}
