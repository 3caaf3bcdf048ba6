using System;
using System.Collections.Generic;
using System.Xml.Schema;


using Yuyuko;
using Yuyuko.Script;
using Yuyuko.StageData;

namespace Yuyuko
{
    public class StageFactory
    {
        private StageScript _script;

        public StageFactory(StageScript script)
        {
            _script = script;
        }

        /// <summary>
        /// Builds a Stage from the script. Any failure is rethrown with the stage name and a log of
        /// the construction steps so far.
        /// </summary>
        public Stage GetStage()
        {
            System.Text.StringBuilder _debug = new System.Text.StringBuilder();
            try
            {
                Stage stage = new Stage(_script.Type);
                stage._name = _script.Name;

                foreach (StageEventScript evt in _script.Events)
                {
                    StageEvent e = evt.GetStageEventFactory().GetStageEvent(stage);
                    stage._allEvents.Add(e);

                    _debug.AppendLine("Adding event.");

                    // Only events with no requirements start pending; the rest depend on other
                    // events.
                    if (e.RequiredEvents.Count == 0)
                    {
                        stage._pending.Add(e);
                    }
                }

                _debug.AppendLine("Finished adding events.");

                foreach (KeyValuePair<int, string> kv in _script.LabelOrder)
                {
                    string key = kv.Value;
                    List<StageEventScript> events = _script.Labels[key];
                    if (events.Count > 0)
                    {
                        // The label marker's index is one less than its first event's index, so it
                        // sorts just ahead of that event.
                        StageEvent sevt = new StageEvent(stage, events[0].Index - 1, null);
                        sevt.Conditions.Add(new LabelCondition(key));
                        stage._allEvents.Add(sevt);

                        _debug.AppendLine("Adding label " + key + events.Count);

                        foreach (StageEventScript evt in events)
                        {
                            StageEvent stageEvt = evt.GetStageEventFactory().GetStageEvent(stage);
                            bool hasTimed = true;
                            foreach (StageCondition condition in stageEvt.Conditions)
                            {
                                if (condition is TimedStageCondition)
                                {
                                    hasTimed = false;
                                }
                            }

                            // The flag is true when no TimedStageCondition exists yet; such events
                            // then fire with zero delay after the label marker, as its dependents.
                            if (hasTimed)
                            {
                                stageEvt.Conditions.Add(new TimedStageCondition(stageEvt, sevt, 0f));
                                sevt.DependentEvents.Add(stageEvt);
                            }

                            stage._allEvents.Add(stageEvt);
                            _debug.AppendLine("Adding label event.");
                        }

                        stage._labels.Add(sevt);
                    }
                }

                return stage;
            }
            catch (Exception ex)
            {
                if (_script != null)
                {
                    throw new YuyukoException(ex, "Error creating Stage {0} {1}\r\nStage Construction Log:\r\n",
                        _script.Name, _debug.ToString());
                }
                else
                {
                    throw new YuyukoException(ex, "Source XML is null");
                }
            }
        }
    }
}
