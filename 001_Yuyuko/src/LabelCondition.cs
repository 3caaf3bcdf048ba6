/*
 * Stage condition that is always met and reports a completed time of 0; it carries only a name,
 * read through Name.
 */
namespace Yuyuko
{
    public class LabelCondition : StageCondition
    {
        protected string _name;

        public string Name { get { return _name; } }

        public LabelCondition(string name)
        {
            _name = name;
        }

        public override bool CheckCondition(float time)
        {
            return true;
        }

        public override float CompletedTime 
        { 
            get 
            {
                return 0; 
            } 
        }
    }
}
