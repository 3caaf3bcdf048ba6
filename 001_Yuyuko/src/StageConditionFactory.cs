/*
 * Builds a stage condition for one stage event from its script: the types timed, notag and logic
 * are built in, matched exactly and case-sensitively, and any other type goes to the plugin
 * resolvers, the first non-null result winning, or else throws. ResolveStageEvent turns a
 * reference word into a stage event and records the dependency links between the two events.
 */
using System;
using Yuyuko.StageData;

namespace Yuyuko
{
    public class StageConditionFactory
    {
        private Script.StageConditionScript _script;

        public StageConditionFactory(Script.StageConditionScript script)
        {
            _script = script;
        }

        public StageCondition GetStageCondition(StageEvent parent)
        {
            switch(_script.Type)
            {
                case "timed":
                    return ResolveTimed(parent);
                case "notag":
                    return ResolveTagNotPresent(parent);
                case "logic":
                    return ResolveLogic(parent);
            }

            foreach (PluginStageConditionResolver resolver in GameContext.Current.Library.StageConditionResolvers)
            {
                StageCondition result = resolver.ResolveStageCondition(_script, parent);

                if (result != null)
                {
                    return result;
                }
            }

            throw new Exception(String.Format("Could not find {0} condition type.", _script.Type));
        }

        protected StageEvent ResolveStageEvent(string target, StageEvent parent)
        {
            Stage stage = parent.Parent;

            // Reference words are compared in lower case and checked before tags, so an event
            // tagged "previous", "next" or "start" can't be reached by its tag.
            if (target.ToLower() == "previous")
            {
                // Get the "previous" event.
                StageEvent previous = stage._allEvents[parent.Index - 1];
                // The parent becomes a dependent of the previous event, and requires it unless it
                // is the stage root.
                previous.DependentEvents.Add(parent);

                if (previous != stage.Root)
                {
                    parent.RequiredEvents.Add(previous);
                }
                return previous;
            }

            if (target.ToLower() == "next")
            {
                // Get the "next" event.
                StageEvent next = stage._allEvents[parent.Index + 1];
                // A next reference only makes the parent a dependent of the following event;
                // nothing is added to the parent's required events.
                next.DependentEvents.Add(parent);

                return next;
            }

            if (target.ToLower() == "start")
            {
                // The start event is returned with no links recorded.
                return stage.Root;
            }
            else
            {
                // Get the event with the corresponding tag.
                foreach (StageEvent e in stage._allEvents)
                {
                    // The first event whose tag matches, ignoring case, wins; untagged events are
                    // passed over.
                    if (e.Tag != null && e.Tag.ToLower() == target.ToLower())
                    {
                        e.DependentEvents.Add(parent);
                        if (e != stage.Root)
                        {
                            parent.RequiredEvents.Add(e);
                        }
                        return e;
                    }
                } 
                // If we cannot find the tag, fall back to the start event.
                return stage.Root;
            }
        }


        protected StageCondition ResolveTimed(StageEvent parent)
        {
            // A missing period gives 0; the since word picks the reference event through
            // ResolveStageEvent.
            float period = _script.GetNumberParam("period", 0);
            string target = _script.GetStringParam("since");
            return new TimedStageCondition(parent, ResolveStageEvent(target, parent), period);
        }

        protected StageCondition ResolveLogic(StageEvent parent)
        {
            Script.IGenerator expression = _script.GetParameter("condition").Value;
            return new StageBooleanCondition(expression);
        }

        protected StageCondition ResolveTagNotPresent(StageEvent parent)
        {
            string tag = _script.GetStringParam("tag");
            return new TagNotPresentStageCondition(tag);
        }
    }
}
