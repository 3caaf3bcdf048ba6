/*
 * Abstract hook that builds a bonus entity from its script, parent and position.
 */
using Yuyuko.Script;

namespace Yuyuko
{
    public abstract class PluginBonusResolver
    {
        public abstract Entity ResolveBonus(BonusScript script, Entity parent, Vector position);
    }
}
