/*
 * Runs a scripted stage as a set of events that move between lists. Events wait in the pending
 * list until their conditions pass, then run once, move to the finished list and queue their
 * dependents. The stage keeps its own clock, advanced by the duration of each Logic call, and
 * passes that clock rather than the caller's time to the conditions. Goto queues label marker
 * events by name, which join the pending list at the end of a CheckItems call, so they are never
 * tested in the call that queues them.
 */
using System;
using System.Collections.Generic;
using System.Xml.Schema;

using Yuyuko;
using Yuyuko.Script;
using Yuyuko.StageData;

namespace Yuyuko
{
    public class Stage
    {
        /// <summary>
        /// _pending holds the events whose conditions are tested each call, and _addToPending
        /// buffers label events queued by Goto. _allEvents and _labels record everything built, and
        /// _finished everything that has run.
        /// </summary>
        public List<StageEvent> _finished;
        public List<StageEvent> _addToPending;
        public List<StageEvent> _pending;
        public List<StageEvent> _allEvents;
        public List<StageEvent> _labels;

        internal string _name;
        protected string _type;
        private float _time = 0;

        public StageEvent Root;

        public string Type
        {
            get
            {
                return _type;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
        }

        public Stage(string type)
        {
            _type = type;

            _finished = new List<StageEvent>();
            _pending = new List<StageEvent>();
            _addToPending = new List<StageEvent>();
            _allEvents = new List<StageEvent>();
            _labels = new List<StageEvent>();

            // The start event counts as already finished and never enters the pending list; events
            // with no required events start pending through StageFactory instead.
            Root = new StageStartEvent(this);
            _finished.Add(Root);
            _allEvents.Add(Root);
        }

        public void Goto(string labelName)
        {
            foreach (StageEvent evt in _labels)
            {
                // StageFactory puts a LabelCondition first in each label marker's conditions, and
                // this lookup relies on it; every label with a matching name is queued, not just
                // the first.
                LabelCondition condition = evt.Conditions[0] as LabelCondition;
                if (condition.Name == labelName)
                {
                    evt.Reset();
                    _addToPending.Add(evt);
                }
            }
        }

        public virtual void Logic(float duration, float time)
        {
            CheckItems(duration, time);
        }

        public virtual void CheckItems(float duration, float time)
        {
            // The passed time is replaced by the stage's own clock: three calls with duration 0.02
            // leave the time at 0.06, whatever the caller passed.
            _time += duration;
            time = _time;

            // Events that fire are collected and removed after the loop, since removing them from
            // _pending during enumeration would throw.
            List<StageEvent> completed = new List<StageEvent>();
            foreach (StageEvent se in _pending)
            {
                if (se.CheckConditions(time))
                {
                    se.Logic(duration, time);
                    completed.Add(se);
                    _finished.Add(se);
                }
            }

            foreach (StageEvent se in completed)
            {
                _pending.Remove(se);
                // Each dependent is Reset and appended, so it is first tested on the next call,
                // not in this one.
                foreach (StageEvent dependent in se.DependentEvents)
                {
                    dependent.Reset();
                    _pending.Add(dependent);
                }
            }

            // Merging the Goto queue last means labels queued by this call's event logic join only
            // now and are tested on the next call.
            foreach (StageEvent se in _addToPending)
            {
                _pending.Add(se);
            }
            _addToPending.Clear();
        }
    }
}
