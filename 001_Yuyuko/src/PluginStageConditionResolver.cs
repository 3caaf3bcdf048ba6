/*
 * Abstract hook that builds a stage condition from its script and its owning event.
 */
using Yuyuko.Script;

namespace Yuyuko
{
    public abstract class PluginStageConditionResolver
    {
        public abstract StageCondition ResolveStageCondition(StageConditionScript script, StageEvent parent);
    }
}
