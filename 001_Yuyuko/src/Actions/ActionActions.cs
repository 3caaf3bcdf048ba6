/*
 * Defines actions whose Logic applies a stored setting on each call: playing music, adding to a
 * named counter, persisting a flag and setting an entity's velocity. Each constructor captures its
 * arguments, and Logic acts through GameContext.Current or GameState.Current. None of the actions
 * use the duration passed to Logic.
 */
using System;
using Yuyuko.Script;

namespace Yuyuko.Actions
{
    /// <summary>
    /// Action for playing music.
    /// </summary>
    public class PlayMusicAction : Action
    {
        private string _music;
        private float _fade;

        /// <summary>
        /// Plays without a fade by chaining with a fade of 0.
        /// </summary>
        public PlayMusicAction(string music)
            : this(music, 0)
        {

        }

        /// <summary>
        /// Music belongs to no entity, so the action is parented to the context's root.
        /// </summary>
        public PlayMusicAction(string music, float fade)
            : base(GameContext.Current.Root)
        {
            _music = music;
            _fade = fade;
        }

        public override void Logic(float duration)
        {
            GameContext.Current.PlayMusic(_music, _fade);
        }
    }

    /// <summary>
    /// Action for altering an arbitrary counter.
    /// </summary>
    public class AlterCounterAction : Action
    {
        private string _counter;
        private float _value;

        public AlterCounterAction(Entity parent, string counter, float value)
            : base(parent)
        {
            _counter = counter;
            _value = value;
        }

        /// <summary>
        /// The counter is looked up in this order. An existing key in GameContext.Current.Counters
        /// is increased. Otherwise, when a GameState is current, its counter is increased, or
        /// created with the value. Only when there is no GameState is a new counter created in the
        /// context. For example, value 5 on a name missing from the context but at 3 in the state
        /// makes the state's counter 8.
        /// </summary>
        public override void Logic(float duration)
        {
            if (GameContext.Current.Counters.ContainsKey(_counter))
            {
                GameContext.Current.Counters[_counter] += _value;
            }
            else if (GameState.Current != null)
            {
                if (GameState.Current.Counters.ContainsKey(_counter))
                {
                    GameState.Current.Counters[_counter] += _value;
                }
                else
                {
                    GameState.Current.Counters.Add(_counter, _value);
                }
            }
            else
            {
                GameContext.Current.Counters.Add(_counter, _value);
            }
        }
    }

    /// <summary>
    /// Action for persisting a flag.
    /// </summary>
    public class PersistFlagAction : Action
    {
        private string _flag;

        public PersistFlagAction(Entity parent, string flag)
            : base(parent)
        {
            _flag = flag;
        }

        public override void Logic(float duration)
        {
            GameContext.Current.PersistFlag(_flag);
        }
    }

    /// <summary>
    /// Action for setting the velocity of the parent entity.
    /// </summary>
    public class SetVelocityAction : Action
    {
        private IGenerator _speed;
        private IGenerator _angle;
        private VectorScript _velocity;
        private ITarget _target;
        private ITarget _direction;

        /// <summary>
        /// Without an explicit target the velocity is applied to the parent itself.
        /// </summary>
        public SetVelocityAction(Entity parent, IGenerator speed, IGenerator angle, VectorScript velocity, ITarget direction)
            : this(parent, speed, angle, velocity, direction, new EntityTarget(parent))
        {

        }

        public SetVelocityAction(Entity parent, IGenerator speed, IGenerator angle, VectorScript velocity, 
                ITarget direction, ITarget target)
            : base(parent)
        {
            _speed = speed;
            _angle = angle;
            _velocity = velocity;
            _target = target;
            _direction = direction;
        }

        /// <summary>
        /// One source wins, in this order: a fixed velocity vector, then the speed aimed along the
        /// direction target as seen from the parent's position, then speed and angle applied
        /// separately. The direction case needs a speed. In the last case a null speed keeps the
        /// current length and a null angle keeps the current heading; the angle is applied after
        /// the speed, so both can change in one call. The root entity is never given a velocity.
        /// </summary>
        public override void Logic(float duration)
        {
            Entity target = _target.GetTarget();
            if (target != GameContext.Current.Root)
            {
                if (_velocity != null)
                {
                    target.Velocity = _velocity.GetVector();
                }
                else if (_direction != null)
                {
                    target.Velocity = Vector.CreatePolar(_speed.GetNumber(), _direction.GetTargetDirection(Parent.Position).Angle);
                }
                else
                {
                    if (_speed != null)
                    {
                        target.Velocity = Vector.CreatePolar(_speed.GetNumber(), target.Velocity.Angle);
                    }
                    if (_angle != null)
                    {
                        target.Velocity = Vector.CreatePolar(target.Velocity.Length, _angle.GetNumber());
                    }
                }
            }
        }
    }
}
