/*
 * Default resolver: ignores the script and returns a plain Check for the parent.
 */
using Yuyuko.Script;

namespace Yuyuko
{
    public class PluginCheckResolver
    {
        public virtual Check ResolveCheck(CheckScript script, Entity parent)
        {
            return new Check(parent);
        }
    }
}
