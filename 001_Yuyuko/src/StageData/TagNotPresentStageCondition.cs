/*
 * Stage condition that holds only while no enemy in the current state carries the given tag; tags
 * compare exactly, case included, and no enemies means it holds.
 */
namespace Yuyuko.StageData
{
    public class TagNotPresentStageCondition : StageCondition
    {
        private string _tag;

        public TagNotPresentStageCondition(string tag)
        {
            _tag = tag;
        }

        public override bool CheckCondition(float time)
        {
            foreach (Entity e in GameState.Current.EnemyList)
            {
                if (e.Tag == _tag)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
