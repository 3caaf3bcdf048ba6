/*
 * Wraps another condition and reports the opposite of its result each time it is checked.
 */
namespace Yuyuko
{
    public class NotCondition : ICondition
    {
        protected ICondition _condition;

        public NotCondition(ICondition condition)
        {
            _condition = condition;
        }

        #region ICondition Members

        public bool Condition()
        {
            return !_condition.Condition();
        }

        #endregion
    }
}
