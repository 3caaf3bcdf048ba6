namespace Yuyuko
{
    public abstract class MovementPlan
    {
        protected float _elapsed;
        protected Entity _parent;

        public MovementPlan (Entity parent)
        {
            this._parent = parent;
        }

        /// <value>Gets the parent of the plan</value>
        public Entity Parent { get { return _parent; } }

        /// <summary>Performs the logic to apply a movement plan</summary>
        /// <param name="duration">The time elapsed since the last call to Logic</param>
        /// <seealso cref="Logic"/>
        public void Logic(float duration, float time)
        {
            // The plan's own clock starts at its first Logic call, not at the game time.
            this._elapsed += duration;
            this.PerformMovement(duration, this._elapsed);
        }

        /// <summary>Handles the physical set up of the velocity etc on Logic</summary>
        /// <param name="duration">The elapsed time since the last call to Logic</param>
        /// <seealso cref="Logic"/>
        public virtual void PerformMovement (float duration, float time) {}
    }

    /// <summary>Creates a simple staight line movement plan.</summary>
    public class SimpleMovementPlan : MovementPlan
    {
        private Vector _velocity;

        public SimpleMovementPlan (Entity parent, Vector velocity)
            : base(parent)
        {
            this._velocity = velocity;
        }

        /// <summary>Sets the velocity of the owner entity to the configured velocity on Logic.</summary>
        /// <param name="elapsed">The time since the last call to logic</param>
        /// <seealso cref="Logic"/>
        public override void PerformMovement(float elapsed, float time)
        {
            this._parent.Velocity = this._velocity;
        }
    }

    /// <summary>Moves an entity along a specified path</summary>
    public class PathMovementPlan : MovementPlan
    {
        private Sequence<Vector> _nodes;
        private Vector _offset = Vector.Empty;

        /// <summary>Creates a new PathMovementPlan</summary>
        /// <param name="parent">The Entity to move</param>
        /// <param name="looping">Whether the movement plan should repeat</param>
        public PathMovementPlan(Entity parent, bool looping)
            : base(parent)
        {
            if (looping)
                this._nodes = new LoopingSequence<Vector>();
            else
                this._nodes = new Sequence<Vector>();
            // Path nodes are relative to where the entity stood when the plan was created.
            this._offset = parent.Position;
        }

        /// <summary>Creates a new non-looping PathMovementPlan</summary>
        /// <param name="parent">The entity this effects</param>
        public PathMovementPlan(Entity parent)
            : this(parent, false) { }

        /// <summary>Handles the logic for Logic()</summary>
        /// <param name="duration">Time since the last Logic() call</param>
        /// <param name="time">Time elapsed since the plan started</param>
        public override void PerformMovement(float duration, float time)
        {
            SequenceItem<Vector> curr = this._nodes.GetSequenceItem(time);
            // Offset into the current segment; the node's duration normalises it to a fraction
            // between 0 and 1.
            float progress = this._nodes.GetSequenceTime(time) - curr.Begin;
            Vector start = curr.Previous.Data != null ? curr.Previous.Data : Vector.Empty;
            Vector end = curr.Data != null ? curr.Data : Vector.Empty;

            Vector movementSoFar = (progress > 0) ?
                (end - start) * (progress / curr.Duration)
                : Vector.Empty;

            // The target point is offset plus previous node plus progress along the segment, minus
            // the current position.
            Vector toTarget = ((movementSoFar + this._offset + start) - this.Parent.Position);

            // Velocity is set to reach the target in one frame; a zero duration divides by zero.
            this.Parent.Velocity = toTarget * (1 / duration); 
        }

        /// <summary>Adds a node to the move list</summary>
        /// <param name="position">The position to move to</param>
        /// <param name="duration">The duration to take doing so</param>
        public void AddNode (Vector position, float duration)
        {
            this._nodes.Add(position, duration);
        }
    }

    /// <summary>
    /// Class <c>Check</c> defines a behaviour that can act as a logic command.
    /// </summary>
    /// <example>
    /// new BounceMoveCheck (ScriptableBonus parent) can be used to indicate that this
    /// should be managed seperately to the main behaviours.
    /// </example>
    public class Check : Behaviour
    {
        public Check (Entity parent) : base (parent) {}
    }

    /// <summary>
    /// Class <c>BounceMoveCheck</c> checks whether an object has left the arena and bounces it back inside.
    /// </summary>
    public class BounceMoveCheck : Check
    {
        private float _radius;

        public BounceMoveCheck (Entity parent, float radius)
            : base(parent)
        {
            this._radius = radius;
        }

        public BounceMoveCheck (Entity parent) : base(parent)
        {
            this._radius = 1;
        }

        public override void Logic(float duration, float time)
        {
            float x = Parent.Position.X;
            float y = Parent.Position.Y;

            float top, bottom, left, right;
            System.Drawing.Rectangle arena = GameContext.Current.Arena;
            // The arena is taken as running from 0 to its width and height, with radius as the
            // margin on every side.
            top = arena.Height - _radius;
            left = _radius;
            right = GameContext.Current.Arena.Width - _radius;
            bottom = _radius;

            if (x < left)
            {
                // Mirrors the overshoot back inside; with left 1 and x -2 the new x is 4.
                x = ((x - left) * -1) + left;
                Parent.Velocity = Parent.Velocity.ReflectInX();
            }
            else if (x > right)
            {
                x = right - (x - right);
                Parent.Velocity = Parent.Velocity.ReflectInX();
            }

            if (y < bottom)
            {
                y = ((y - bottom) * -1) + bottom;
                Parent.Velocity = Parent.Velocity.ReflectInY();
            }
            else if (y > top)
            {
                y = top - (y - top);
                Parent.Velocity = Parent.Velocity.ReflectInY();
            }

            Parent.Position = Vector.CreateCartesian(x, y);
        }
    }
}
