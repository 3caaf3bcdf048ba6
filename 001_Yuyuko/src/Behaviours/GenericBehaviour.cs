namespace Yuyuko.Behaviours
{
    /// <summary>
    /// Runs a shared BehaviourBase for its own parent.
    /// </summary>
    public class GenericBehaviour : Behaviour
    {
        private BehaviourBase _behaviourBase;

        public GenericBehaviour(Entity parent, BehaviourBase behaviourBase) : base(parent)
        {
            _behaviourBase = behaviourBase;
        }

        public override void Logic(float duration, float time)
        {
            _behaviourBase.Logic(Parent, duration, time);
        }
    }
}
