namespace Yuyuko.Behaviours
{
    /// <summary>
    /// Behaviour logic supplied by the library's caller, shared by many entities and run for the
    /// entity given.
    /// </summary>
    public abstract class BehaviourBase
    {
        public abstract void Logic(Entity parent, float duration, float time);
    }
}
