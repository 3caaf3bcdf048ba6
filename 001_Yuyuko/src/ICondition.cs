namespace Yuyuko
{
    /// <summary>
    /// Used to check if a condition is met at run time
    /// </summary>
    public interface ICondition
    {
        /// <summary>
        /// Returns if the condition is met or not
        /// </summary>
        bool Condition();
    }
}
