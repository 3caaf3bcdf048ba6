/*
 * Behaviour that runs a list of child behaviours in the order they were added, passing each the
 * same duration and time; with no children it does nothing.
 */
using System.Collections.Generic;
using Yuyuko.Script;

namespace Yuyuko.Behaviours
{
    public class AggregateBehaviour : Behaviour
    {
        private List<Behaviour> _behaviours;

        public AggregateBehaviour(Entity parent)
            : base(parent)
        {
            _behaviours = new List<Behaviour>();
        }

        public override void Logic(float duration, float time)
        {
            foreach (Behaviour behaviour in _behaviours)
            {
                behaviour.Logic(duration, time);
            }
        }

        public void Add(Behaviour behaviour)
        {
            _behaviours.Add(behaviour);
        }
    }
}
