/*
 * Base for collision shapes that take their position from another positionable object and pick a
 * collision test by the target's concrete shape.
 */
namespace Yuyuko
{
    /// <summary>
    /// Base class for all collidable objects
    /// </summary>
    public abstract class Collidable : IPositionable, ICollidable
    {
        /// <summary>
        /// Position reads and writes pass straight through to this object, so the shape moves with
        /// whatever owns it.
        /// </summary>
        private IPositionable _positionable;

        #region IPositionable Properties

        public virtual Vector Position
        {
            get { return _positionable.Position; }
            set { _positionable.Position = value; }
        }

        public virtual Collidable InnerCollidable
        {
            get {return this;}
        }

        #endregion

        public abstract bool Collide(CollidableSphere target);
        public abstract bool Collide(CollidableLine target);
        /// <summary>
        /// Sphere and line targets are dispatched; any other type returns false.
        /// </summary>
        public bool Collide(Collidable target)
        {
            // The is-test runs before the cast, so the as-cast here never yields null.
            if (target is CollidableSphere)
            {
                return Collide(target as CollidableSphere);
            }
            if (target is CollidableLine)
            {
                return Collide(target as CollidableLine);
            }
            return false;
        }

        public Collidable(IPositionable positionable)
        {
            _positionable = positionable;
        }
    }
}
