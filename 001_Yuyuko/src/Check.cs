/*
 * Conditions that remove their parent entity through GameState.Current.RemoveEntity when it strays
 * too far or has existed too long. The bounds check tests the arena with a tolerance, the four
 * one-sided checks compare a single coordinate with a fixed line, and the timeout check sums frame
 * durations. Every comparison is strict, so an entity exactly on a limit is kept.
 */
namespace Yuyuko
{
    public class BoundsRemovalCheck : Check
    {
        /// <summary>
        /// Margin beyond the arena edges: an entity may be up to this far outside before it is
        /// removed.
        /// </summary>
        private float _tolerance;

        public BoundsRemovalCheck(Entity parent, float tolerance)
            : base(parent)
        {
            _tolerance = tolerance;
        }

        /// <summary>
        /// The arena spans 0 to Width and 0 to Height. With width 400 and tolerance 16, x = -16 and
        /// x = 416 keep the entity, while x = -17 or x = 417 remove it.
        /// </summary>
        public override void Logic(float duration, float time)
        {
            bool remove = false;
            float xPos = Parent.Position.X;
            float yPos = Parent.Position.Y;
            if (xPos + _tolerance < 0)
            {
                remove = true;
            }
            else if (xPos - _tolerance > GameContext.Current.Arena.Width)
            {
                remove = true;
            }
            else if (yPos + _tolerance < 0)
            {
                remove = true;
            }
            else if (yPos - _tolerance > GameContext.Current.Arena.Height)
            {
                remove = true;
            }
            if (remove)
            {
                GameState.Current.RemoveEntity(Parent);
            }
        }
    }

    public class BelowRemovalCheck : Check
    {
        private float _y;

        public BelowRemovalCheck(Entity parent, float y)
            : base(parent)
        {
            _y = y;
        }

        public override void Logic(float duration, float time)
        {
            if (Parent.Position.Y < _y)
            {
                GameState.Current.RemoveEntity(Parent);
            }
        }
    }

    public class AboveRemovalCheck : Check
    {
        private float _y;

        public AboveRemovalCheck(Entity parent, float y) : base(parent)
        {
            _y = y;
        }

        public override void Logic(float duration, float time)
        {
            if (Parent.Position.Y > _y)
            {
                GameState.Current.RemoveEntity(Parent);
            }
        }
    }

    public class LeftRemovalCheck : Check
    {
        private float _x;

        public LeftRemovalCheck(Entity parent, float x) : base(parent)
        {
            _x = x;
        }

        public override void Logic(float duration, float time)
        {
            if (Parent.Position.X < _x)
            {
                GameState.Current.RemoveEntity(Parent);
            }
        }
    }

    public class RightRemovalCheck : Check
    {
        private float _x;

        public RightRemovalCheck(Entity parent, float x) : base(parent)
        {
            _x = x;
        }

        public override void Logic(float duration, float time)
        {
            if (Parent.Position.X > _x)
            {
                GameState.Current.RemoveEntity(Parent);
            }
        }
    }

    public class TimeoutCheck : Check
    {
        private float _timeout;
        private float _elapsed;

        public TimeoutCheck(Entity parent, float timeout)
            : base(parent)
        {
            _timeout = timeout;
            _elapsed = 0;
        }

        /// <summary>
        /// _elapsed sums frame durations from construction, and the parent is removed once the sum
        /// is greater than _timeout. A timeout of 2 therefore removes the entity on the first frame
        /// after more than 2 time units have passed.
        /// </summary>
        public override void Logic(float duration, float time)
        {
            _elapsed += duration;
            if (_elapsed > _timeout)
            {
                GameState.Current.RemoveEntity(Parent);
            }
        }
    }
}
