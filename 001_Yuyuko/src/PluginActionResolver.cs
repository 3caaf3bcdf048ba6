/*
 * Default action resolver: ignores the script and returns a base Action that does nothing.
 */
using System;

using Yuyuko.Script;

namespace Yuyuko
{
    public class PluginActionResolver
    {
        public virtual Action ResolveAction(ActionScript script, Entity parent)
        {
            return new Action(parent);
        }
    }
}
