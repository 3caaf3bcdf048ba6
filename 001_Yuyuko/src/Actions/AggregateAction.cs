/*
 * Groups actions so that one Logic call runs every added action, in the order they were added,
 * each with the same duration.
 */
using System;
using System.Collections.Generic;

namespace Yuyuko.Actions
{
    public class AggregateAction : Action
    {
        /// <summary>
        /// Starts empty, so an aggregate with nothing added does nothing when run.
        /// </summary>
        private List<Action> _actions;

        public AggregateAction(Entity parent)
            : base(parent)
        {
            _actions = new List<Action>();
        }

        public override void Logic(float duration)
        {
            foreach (Action action in _actions)
            {
                action.Logic(duration);
            }
        }

        public void Add(Action action)
        {
            _actions.Add(action);
        }
    }
}
