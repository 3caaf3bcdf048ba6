/*
 * Factory that wraps one stored BehaviourBase in a GenericBehaviour for whichever entity asks.
 */
namespace Yuyuko.Behaviours
{
    /// <summary>
    /// Returns instances of behaviourBase
    /// </summary>
    public class GenericBehaviourFactory : BehaviourFactory
    {
        private BehaviourBase _behaviourBase;

        public GenericBehaviourFactory(BehaviourBase behaviourBase)
        {
            _behaviourBase = behaviourBase;
        }

        public override Behaviour GetBehaviourInstance(Entity parent)
        {
            // Each call makes a new behaviour object, but all of them share the one stored
            // BehaviourBase.
            return new GenericBehaviour(parent, _behaviourBase);
        }
    }
}
