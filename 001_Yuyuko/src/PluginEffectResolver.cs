/*
 * Abstract hook that builds an Effect from its script, parent entity and position.
 */
using Yuyuko.Script;

namespace Yuyuko
{
    public abstract class PluginEffectResolver
    {
        public abstract Effect ResolveEffect(EffectScript script, Entity parent, Vector position);
    }
}
