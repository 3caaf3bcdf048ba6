/*
 * Implementations of ITarget, each answering which entity is aimed at, where it is, and which way
 * it lies from a starting point. The simple targets wrap a fixed entity, the player, an entity
 * found by tag, a parent, or a fixed or scripted position or direction. The composite targets wrap
 * another ITarget and shift its position, rotate its direction, follow its velocity, or switch
 * between targets over time. When no entity stands behind a target, GetTarget returns
 * GameContext.Current.Root. Positions and directions are read from game state on every call.
 */
using Yuyuko.Script;

namespace Yuyuko
{
    public class EntityTarget : ITarget
    {
        private Entity _target;

        public EntityTarget(Entity target)
        {
            _target = target;
        }

        public Entity GetTarget()
        {
            return _target;
        }

        public Vector GetTargetDirection(Vector start)
        {
            // The returned vector's length is the distance to the target, not a unit direction.
            return _target.Position - start;
        }

        public Vector GetTargetPosition()
        {
            return _target.Position;
        }
    }

    public class TagTarget : ITarget
    {
        private string _tag;

        public TagTarget(string tag)
        {
            _tag = tag;
        }

        /// <summary>
        /// Scans enemies first and then bullets on every call, returning the first tag match. If
        /// nothing matches, it falls back to Root, so directions then point at Root's position.
        /// </summary>
        public Entity GetTarget()
        {
            foreach (Entity entity in GameState.Current.EnemyList)
            {
                if (entity.Tag == _tag)
                {
                    return entity;
                }
            }

            foreach (Entity entity in GameState.Current.BulletList)
            {
                if (entity.Tag == _tag)
                {
                    return entity;
                }
            }

            return GameContext.Current.Root;
        }

        public Vector GetTargetDirection(Vector start)
        {
            return GetTarget().Position - start;
        }

        public Vector GetTargetPosition()
        {
            return GetTarget().Position;
        }
    }

    public class PlayerTarget : ITarget
    {
        public PlayerTarget()
        {
        }

        public Entity GetTarget()
        {
            // Reads Player on every call, so assigning a new player changes what this target
            // follows.
            return GameContext.Current.Player;
        }

        public Vector GetTargetDirection(Vector start)
        {
            return GameContext.Current.Player.Position - start;
        }

        public Vector GetTargetPosition()
        {
            return GameContext.Current.Player.Position;
        }
    }

    public class OffsetTarget : ITarget
    {
        private ITarget _target;
        private VectorScript _offset;
        private Vector _offsetVector;

        public OffsetTarget(ITarget target, VectorScript offset)
        {
            _target = target;
            _offset = offset;
        }

        public OffsetTarget(ITarget target, Vector offset)
        {
            _target = target;
            _offsetVector = offset;
        }

        /// <summary>
        /// Returns Root instead of the wrapped entity, while GetTargetPosition still follows the
        /// wrapped target.
        /// </summary>
        public Entity GetTarget()
        {
            return GameContext.Current.Root;
        }

        public Vector GetTargetDirection(Vector start)
        {
            return GetTargetPosition() - start;
        }

        public Vector GetTargetPosition()
        {
            Entity target = _target.GetTarget();

            // Only the VectorScript constructor sets _offset; the Vector constructor fills
            // _offsetVector instead.
            if (_offset != null)
            {
                // A directional offset is rotated by the target's heading. For example, an offset
                // of length 10 at angle 0 on a target moving at angle 90 lands 10 units along its
                // direction of travel. Root or a null target gets the unrotated offset.
                if (target != null && target != GameContext.Current.Root && _offset.HasParameter("directional") && _offset.GetBoolParam("directional"))
                {
                    Vector v = _offset.GetVector();
                    return _target.GetTargetPosition() + Vector.CreatePolar(v.Length, v.Angle + target.Velocity.Angle);
                }
                else
                {
                    return _target.GetTargetPosition() + _offset.GetVector();
                }
            }
            else
            {
                return _target.GetTargetPosition() + _offsetVector;
            }
        }
    }

    public class AngleTarget : ITarget
    {
        private ITarget _target;
        private IGenerator _angle;

        public AngleTarget(ITarget target, IGenerator angle)
        {
            _target = target;
            _angle = angle;
        }

        public Entity GetTarget()
        {
            return GameContext.Current.Root;
        }

        /// <summary>
        /// Keeps the length and adds the generator's angle. For example, a direction of length 5 at
        /// angle 30 with a generator value of 15 becomes length 5 at angle 45.
        /// </summary>
        public Vector GetTargetDirection(Vector start)
        {
            Vector v = _target.GetTargetDirection(start);
            return Vector.CreatePolar(v.Length, v.Angle + _angle.GetNumber());
        }

        public Vector GetTargetPosition()
        {
            return _target.GetTargetPosition();
        }
    }

    public class VelocityTarget : ITarget
    {
        private ITarget _target;
        
        public VelocityTarget(ITarget target)
        {
            _target = target;
        }

        public Entity GetTarget()
        {
            return _target.GetTarget();
        }

        /// <summary>
        /// Ignores start and returns the target's velocity as the direction.
        /// </summary>
        public Vector GetTargetDirection(Vector start)
        {
            return GetTarget().Velocity;
        }

        public Vector GetTargetPosition()
        {
            Entity target = GetTarget();
            // The point one velocity step ahead. For example, a position of (100,50) with a
            // velocity of (2,-1) gives (102,49).
            return target.Position + target.Velocity;
        }
    }

    public class SequenceTarget : ITarget
    {
        private LoopingSequence<ITarget> _sequence;
        private float _startTime;

        public SequenceTarget()
        {
            _sequence = new LoopingSequence<ITarget>();
            // The sequence clock starts when this target is constructed, so GameState.Current must
            // already exist at that point.
            _startTime = GameState.Current.Time;
        }

        public void AddItem(ITarget target, float period)
        {
            _sequence.Add(target, period);
        }

        private ITarget GetItem()
        {
            // Elapsed time since construction chooses the active target, and each member method
            // asks for it again on every call.
            float time = GameState.Current.Time - _startTime;
            return _sequence.GetItem(time);
        }

        public Entity GetTarget()
        {
            return GetItem().GetTarget();
        }

        public Vector GetTargetDirection(Vector start)
        {
            return GetItem().GetTargetDirection(start);
        }

        public Vector GetTargetPosition()
        {
            return GetItem().GetTargetPosition();
        }
    }

    public class ParentTarget : ITarget
    {
        private Entity _subject;

        public ParentTarget(Entity subject)
        {
            _subject = subject;
        }

        public Entity GetTarget() 
        {
            // Parent is read on every call, so a change of parent is picked up at once.
            return _subject.Parent;
        }

        public Vector GetTargetDirection(Vector start)
        {
            return _subject.Parent.Position - start;
        }

        public Vector GetTargetPosition()
        {
            return _subject.Parent.Position;
        }
    }

    public class DirectionTarget : ITarget
    {
        private VectorScript _direction;
        private Vector _directionVector;

        public DirectionTarget(VectorScript direction)
        {
            _direction = direction;
        }

        public DirectionTarget(Vector direction)
        {
            _directionVector = direction;
        }

        public Entity GetTarget()
        {
            return GameContext.Current.Root;
        }

        /// <summary>
        /// Ignores start; a scripted direction is evaluated again on every call.
        /// </summary>
        public Vector GetTargetDirection(Vector start)
        {
            if (_direction != null)
                return _direction.GetVector();
            else
                return _directionVector;
        }

        public Vector GetTargetPosition()
        {
            // There is no position for a pure direction, so this returns Vector.Empty.
            return Vector.Empty;
        }
    }

    public class PositionTarget : ITarget
    {
        private VectorScript _position;
        private Vector _positionVector;
        
        public PositionTarget(Vector position)
        {
            _positionVector = position;
        }

        public PositionTarget(VectorScript position)
        {
            _position = position;
        }

        public Entity GetTarget()
        {
            return GameContext.Current.Root;
        }

        public Vector GetTargetDirection(Vector start)
        {
            // A scripted position, when one is set, takes precedence and is evaluated again on
            // every call.
            if (_position != null)
                return _position.GetVector() - start;
            else
                return _positionVector - start;
        }

        public Vector GetTargetPosition()
        {
            if (_position != null)
                return _position.GetVector();
            else
                return _positionVector;
        }
    }
}
