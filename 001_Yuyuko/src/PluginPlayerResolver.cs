/*
 * Abstract hook that builds the player entity from its script, parent and position.
 */
using Yuyuko.Script;

namespace Yuyuko
{
    public abstract class PluginPlayerResolver
    {
        public abstract PlayerEntity ResolvePlayer(PlayerScript script, Entity parent, Vector position);
    }
}
