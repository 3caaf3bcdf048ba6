/*
 * EntityCondition holds the entity a condition tests. OutOfBoundsCondition reports true once that
 * entity lies beyond the arena edges by more than a tolerance.
 */
namespace Yuyuko
{
    using Script;

    public abstract class EntityCondition : ICondition
    {
        protected Entity _parent;

        #region ICondition Members

        public abstract bool Condition();

        #endregion

        public EntityCondition(Entity parent)
        {
            _parent = parent;
        }
    }

    
    public class OutOfBoundsCondition : EntityCondition
    {
        protected int _tolerance;

        public OutOfBoundsCondition(Entity parent, int tolerance):
            base(parent)
        {
            _tolerance = tolerance;
        }

        /// <summary>
        /// A point exactly at an edge plus the tolerance still counts as inside. Example: with Left
        /// 0 and tolerance 16, X = -16 is inside and X = -17 is out. Bottom is tested with
        /// less-than and Top with greater-than, so Y grows toward Top.
        /// </summary>
        public override bool Condition()
        {
            if (_parent.Position.X < GameContext.Current.Arena.Left - _tolerance)
            {
                return true;
            }
            if (_parent.Position.X > GameContext.Current.Arena.Right + _tolerance)
            {
                return true;
            }
            if (_parent.Position.Y < GameContext.Current.Arena.Bottom - _tolerance)
            {
                return true;
            }
            if (_parent.Position.Y > GameContext.Current.Arena.Top + _tolerance)
            {
                return true;
            }
            return false;
        }
    }

}
