/*
 * Builds a StageEvent for a stage from its script, filling in its action and condition lists.
 */
using System;
using Yuyuko.Script;

namespace Yuyuko
{
    public class StageEventFactory
    {
        private StageEventScript _script;

        public StageEventFactory(StageEventScript script)
        {
            _script = script;
        }

        public StageEvent GetStageEvent(Stage parent)
        {
            try
            {
                StageEvent stageEvent = new StageEvent(parent, _script.Index, _script.Tag);

                foreach (ActionScript action in _script.Actions)
                {
                    // Actions are built against the game's root entity, not against an entity of
                    // the stage.
                    stageEvent.Actions.Add(action.GetActionFactory().GetAction(GameContext.Current.Root));
                }

                foreach (StageConditionScript condition in _script.Conditions)
                {
                    // Conditions receive the new event as their parent, so the event must exist
                    // before this loop runs.
                    stageEvent.Conditions.Add(condition.GetFactory().GetStageCondition(stageEvent));
                }

                return stageEvent;
            }
            catch (Exception e)
            {
                if (_script != null)
                    throw new YuyukoException(e, "Error loading StageEvent (index {0}) : {1}", _script.Index, parent._allEvents.Count);
                else
                    throw new YuyukoException(e, "Source script is null");
            }
        }  
    }
}
