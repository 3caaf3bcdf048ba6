namespace Yuyuko.Behaviours
{
    /// <summary>
    /// Makes a behaviour for each entity that asks for one.
    /// </summary>
    public abstract class BehaviourFactory
    {
        public abstract Behaviour GetBehaviourInstance(Entity parent);
    }
}
