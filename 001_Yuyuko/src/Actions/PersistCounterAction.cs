/*
 * Whenever the action runs, it asks the current game context to persist the named counter.
 */
namespace Yuyuko.Actions
{
    public class PersistCounterAction : Action
    {
        private string _counter;

        public PersistCounterAction(Entity parent, string counter) : base(parent)
        {
            _counter = counter;
        }

        public override void Logic(float duration)
        {
            GameContext.Current.PersistCounter(_counter);
        }
    }
}
