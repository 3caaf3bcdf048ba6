using System;
using System.Collections.Generic;
using Tao.OpenGl;

namespace Yuyuko
{
    /// <summary>
    /// A collection of StageConditions that trigger a set of Actions
    /// </summary>
    public class StageEvent
    {
        /// <summary>
        /// Created with empty lists; conditions and actions are added by StageEventFactory
        /// afterwards.
        /// </summary>
        public StageEvent(Stage parent, int index, string tag)
        {
            _parent = parent;
            _index = index;
            _tag = tag;
            _conditions = new List<StageCondition>();
            _actions = new List<Action>();
            _dependentEvents = new List<StageEvent>();
            _requiredEvents = new List<StageEvent>();
        }

        /// <summary>
        /// Resets the internal state variables
        /// </summary>
        public void Reset()
        {
            _complete = false;
            _time = 0;
        }

        /// <summary>
        /// Gets the time that this event triggered
        /// </summary>
        public float CompletedTime
        {
            // Reports 0 until the event has completed.
            get 
            {
                if (_complete)
                    return _time;
                else
                    return 0.0f;
            }
        }

        /// <summary>
        /// Gets a value indicating whether all StageConditions have been met
        /// </summary>
        public bool Complete
        {
            get { return _complete; }
        }

        /// <summary>
        /// Gets the number of times that this event has triggered
        /// </summary>
        public int TriggeredCount
        {
            get { return _triggeredCount; }
        }

        /// <summary>
        /// Gets a list of StageConditions
        /// </summary>
        public List<StageCondition> Conditions
        {
            get { return _conditions; }
        }

        /// <summary>
        /// Gets a list of Actions
        /// </summary>
        public List<Action> Actions
        {
            get { return _actions; }
        }

        public List<StageEvent> DependentEvents
        {
            get { return _dependentEvents; }
        }

        public List<StageEvent> RequiredEvents
        {
            get { return _requiredEvents; }
        }
            
        /// <summary>
        /// Gets the index of this event in the parent Stage
        /// </summary>
        public int Index
        {
            get { return _index; }
        }

        /// <summary>
        /// Gets the tag of this event
        /// </summary>
        public string Tag
        {
            get { return _tag; }
        }

        public Stage Parent
        {
            get { return _parent; }        
        }

        /// <summary>
        /// Checks every StageCondition in this StageEvent to see if they are complete
        /// </summary>
        /// <param name="time">The time (in the frame of reference of the Stage)</param>
        /// <returns>True if the event is complete, false if any condition is not yet met</returns>
        public virtual bool CheckConditions(float time)
        {
            // Event has already fired        
            if (_complete)
                return true;

            float compTime = 0;
            // Check each stage condition
            foreach (StageCondition condition in _conditions)
            {
                if (!condition.CheckCondition(time))
                    return false;

                float conditionTime = condition.CompletedTime;
                if (conditionTime > compTime)
                    compTime = conditionTime;
            }
            
            // The completion time is the latest completion time among the conditions; with no
            // conditions it is 0 and the event completes on the first check.
            _time = compTime;

            // Mark as complete
            _complete = true;
            _triggeredCount++;

            return true;
        }

        /// <summary>
        /// Runs every action every frame without checking _complete; the caller decides when to
        /// call it.
        /// </summary>
        public virtual void Logic(float duration, float time)
        {
            foreach (Action a in _actions)
			    a.Logic(duration);
        }

        protected List<StageCondition> _conditions;
        protected List<Action> _actions;
        protected List<StageEvent> _dependentEvents;
        protected List<StageEvent> _requiredEvents;

        protected Stage _parent;

        internal bool _complete;
        internal float _time;
        
        protected int _triggeredCount;

        protected int _index;
        protected string _tag;
    }

    /// <summary>
    /// The event at index 0 is always complete at time 0, so events that depend on "start" can fire
    /// straight away.
    /// </summary>
    public class StageStartEvent : StageEvent
    {
        public StageStartEvent(Stage parent)
            : base(parent, 0, "start")
        {
            _complete = true;
            // MaxValue marks this event as triggered whatever count a caller requires.
            _triggeredCount = int.MaxValue;
            _time = 0f;
        }
    }
}
