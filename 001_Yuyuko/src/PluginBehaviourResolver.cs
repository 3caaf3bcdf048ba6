/*
 * Default resolver: ignores the script and returns a plain Behaviour for the parent.
 */
using Yuyuko.Script;


namespace Yuyuko
{
    public class PluginBehaviourResolver
    {
        public virtual Behaviour ResolveBehaviour(ActionScript script, Entity parent)
        {
            return new Behaviour(parent);
        }
    }
}
