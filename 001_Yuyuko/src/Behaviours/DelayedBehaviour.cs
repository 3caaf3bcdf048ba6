/*
 * Holds back a wrapped behaviour until enough time has built up, then passes every later Logic
 * call to it unchanged.
 */
namespace Yuyuko.Behaviours
{
    public class DelayedBehaviour : Behaviour
    {
        private float _wait;
        
        private Behaviour _behaviour;

        private float _elapsed;

        public DelayedBehaviour(Entity parent, float wait, Behaviour behaviour) : base(parent) 
        {
            _wait = wait;
            _behaviour = behaviour;
            _elapsed = 0;
        }

        public override void Logic(float duration, float time)
        {
            _elapsed += duration;
            // Elapsed time keeps growing after the wait, so once started the inner behaviour runs
            // on every call; with a wait of 0 it runs from the first call.
            if (_elapsed >= _wait)
            {
                _behaviour.Logic(duration, time);
            }
        }

        public override void Reset()
        {
            // Reset restarts the delay as well as the inner behaviour.
            _elapsed = 0.0f;
            _behaviour.Reset();
        }
    }
}
