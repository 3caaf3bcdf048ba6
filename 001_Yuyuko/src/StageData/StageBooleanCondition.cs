/*
 * A stage condition that is met whenever the generator's boolean is true. Each true check writes
 * the given time into the inherited _completedTime, overwriting the value from any earlier true
 * check.
 */
using Yuyuko.Script;

namespace Yuyuko.StageData
{
    class StageBooleanCondition : StageCondition
    {
        IGenerator _conditionGenerator;

        public StageBooleanCondition(IGenerator condition)
        {
            _conditionGenerator = condition;
        }

        public override bool CheckCondition(float time)
        {
            if (_conditionGenerator.GetBool())
            {
                _completedTime = time;
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
