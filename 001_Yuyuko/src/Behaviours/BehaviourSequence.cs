/*
 * Runs one behaviour at a time from a time-keyed sequence. Each tick adds the frame duration to a
 * running total and delegates to the behaviour that the sequence maps that time to. The looping
 * variant differs only in handing the base class a LoopingSequence.
 */
namespace Yuyuko.Behaviours
{
    public class BehaviourSequence : Behaviour
    {
        private Sequence<Behaviour> _behaviours;
        private float _elapsed;

        public BehaviourSequence (Entity parent) : base(parent)
        {
            this._behaviours = new Sequence<Behaviour>();
            this._elapsed = 0;
        }

        public BehaviourSequence(Entity parent, Sequence<Behaviour> behaviours)
            : base (parent)
        {
            this._behaviours = behaviours;
            this._elapsed = 0;
        }

        public override void Logic(float duration, float time)
        {
            // Elapsed is advanced before the lookup, so the first tick already asks for a time
            // equal to its own duration, not zero.
            this._elapsed += duration;
            Behaviour now = this._behaviours.GetItem(this._elapsed);
            now.Logic(duration, time);
        }

        public void Add (Behaviour behaviour, float duration)
        {
            this._behaviours.Add(behaviour, duration);
        }
    }

    public class BehaviourLoopingSequence : BehaviourSequence
    {
        public BehaviourLoopingSequence(Entity parent) :
            base(parent, new LoopingSequence<Behaviour>()) { }
    }
}
