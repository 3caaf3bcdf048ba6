/*
 * Builds a runnable Stage from a StageScript in two passes. Plain events are created in script
 * order, and those with no required events start pending. Each label with events then gets a
 * marker event that is not pending until Stage.Goto queues it. The label's events that lack a
 * timed condition are tied to that marker by a zero-delay timed condition as its dependents. A
 * text log of the build steps is kept and included in the exception if any step fails.
 */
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

        public Stage GetStage()
        {
            // Steps are appended as they happen, so the error message shows how far construction
            // got.
            System.Text.StringBuilder log = new System.Text.StringBuilder();
            try
            {
                Stage stage = new Stage(_script.Type);
                stage._name = _script.Name;

                foreach (StageEventScript evt in _script.Events)
                {
                    StageEvent e = evt.GetStageEventFactory().GetStageEvent(stage);
                    stage._allEvents.Add(e);

                    log.AppendLine("Adding event.");

                    // Events with requirements are only recorded in _allEvents here, not made
                    // pending.
                    if (e.RequiredEvents.Count == 0)
                    {
                        stage._pending.Add(e);
                    }
                }

                log.AppendLine("Finished adding events.");

                // Labels are handled in LabelOrder order, and a label with no events gets no
                // marker.
                foreach (KeyValuePair<int, string> kv in _script.LabelOrder)
                {
                    string key = kv.Value;
                    List<StageEventScript> events = _script.Labels[key];
                    if (events.Count > 0)
                    {
                        // The marker takes the index just before its first event; for example, a
                        // first event with index 12 gives the marker index 11.
                        StageEvent labelEvent = new StageEvent(stage, events[0].Index - 1, null);
                        labelEvent.Conditions.Add(new LabelCondition(key));
                        stage._allEvents.Add(labelEvent);

                        log.AppendLine("Adding label " + key + events.Count);

                        foreach (StageEventScript evt in events)
                        {
                            StageEvent stageEvt = evt.GetStageEventFactory().GetStageEvent(stage);
                            // An event counts as timed if any one of its conditions is a
                            // TimedStageCondition.
                            bool untimed = true;
                            foreach (StageCondition condition in stageEvt.Conditions)
                            {
                                if (condition is TimedStageCondition)
                                {
                                    untimed = false;
                                }
                            }

                            // Events with no TimedStageCondition fire with zero delay after the label
                            // marker, as its dependents.
                            if (untimed)
                            {
                                stageEvt.Conditions.Add(new TimedStageCondition(stageEvt, labelEvent, 0f));
                                labelEvent.DependentEvents.Add(stageEvt);
                            }

                            // A timed label event is recorded in _allEvents but is neither made
                            // pending nor attached to the marker here.
                            stage._allEvents.Add(stageEvt);
                            log.AppendLine("Adding label event.");
                        }

                        stage._labels.Add(labelEvent);
                    }
                }

                return stage;
            }
            catch (Exception ex)
            {
                // new Stage reads _script.Type first, so a null script fails there and reaches the
                // else branch.
                if (_script != null)
                {
                    throw new YuyukoException(ex, "Error creating Stage {0} {1}\r\nStage Construction Log:\r\n",
                        _script.Name, log.ToString());
                }
                else
                {
                    throw new YuyukoException(ex, "Source XML is null");
                }
            }
        }
    }
}
