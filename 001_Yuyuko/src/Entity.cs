/*
 * A game object with a position and a velocity that moves each frame. It carries three kinds of
 * attached logic: behaviours that run before the move, checks that run after it, and named events
 * whose action lists run only when fired by name. Logic drives the per-frame order, and FireEvent
 * runs an event's actions with the frame duration. Draw and Collide are empty hooks for
 * subclasses. Event names match without regard to case, and an event must be registered with
 * AddEvent before actions can be attached to it.
 */
using Yuyuko.Script;
using System;
using System.Collections.Generic;
using Tao.Sdl;

namespace Yuyuko
{
    public class Entity : IMovable, IPositionable
    {
        private List<Behaviour> _behaviours;
        private List<Check> _checks;
        /// <summary>
        /// Keys compare case-insensitively, so "OnDeath" and "ondeath" name the same event;
        /// subclasses can reach the action lists directly.
        /// </summary>
        protected Dictionary<string, List<Action>> _events;
        private Vector _position;
        private Vector _velocity;
        private Entity _parent;
        private bool _active;
        private string _tag;
        public virtual List<Behaviour> Behaviours
        {
            get { return _behaviours; }
        }

        public Vector Position
        {
            get { return _position; }
            set { _position = value; }
        }

        public string Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        public Vector Velocity
        {
            get { return _velocity; }
            set { _velocity = value; }
        }

        public bool Active
        {
            get
            {
                return _active;
            }
            set
            {
                _active = value;
            }
        }

        public Entity Parent
        {
            get { return _parent; }
        }

        /// <summary>
        /// The parameterless form makes the entity its own parent and leaves it inactive at the
        /// origin; the other constructors start it active.
        /// </summary>
        public Entity()
        {
            _parent = this;

            _position = Vector.Empty;
            _velocity = Vector.Empty;

            _behaviours = new List<Behaviour>();
            _events = new Dictionary<string, List<Action>>(StringComparer.InvariantCultureIgnoreCase);
            _checks = new List<Check>();
            _active = false;
        }

        /// <summary>
        /// Starts at the parent's position, so a null parent throws when Position is read from it.
        /// </summary>
        public Entity(Entity parent)
            : this(parent, parent.Position)
        {
        }

        public Entity(Entity parent, Vector position)
            : this(parent, position, Vector.Empty)
        {
        }

        public Entity(Entity parent, Vector position, Vector velocity)
        {
            _parent = parent;
            _position = position;
            _velocity = velocity;

            _behaviours = new List<Behaviour>();
            _events = new Dictionary<string, List<Action>>(StringComparer.InvariantCultureIgnoreCase);
            _checks = new List<Check>();
            _active = true;
        }

        public void AddBehaviour(Behaviour behaviour)
        {
            // Check instances are refused here because checks are held in their own list and run
            // after movement; use AddCheck for them.
            if (behaviour is Check)
                throw new Exception("Cannot add Check as a Behaviour - add as Check instead.");

            behaviour.Reset();
            // Adds through the virtual Behaviours property, so a subclass that overrides it
            // receives the new behaviour in its own list.
            this.Behaviours.Add(behaviour);
        }

        public void RemoveBehaviour(Behaviour behaviour)
        {
            this.Behaviours.Remove(behaviour);
        }

        public void AddEvent(string eventName)
        {
            // Dictionary.Add throws if the name, ignoring case, is already registered.
            _events.Add(eventName, new List<Action>());
        }

        public void RemoveEvent(string eventName)
        {
            _events.Remove(eventName);
        }

        public void AddEventAction(string eventName, Action action)
        {
            // Throws KeyNotFoundException if AddEvent has not been called for this name first.
            _events[eventName].Add(action);
        }

        public void RemoveEventAction(string eventName, Action action)
        {
            _events[eventName].Remove(action);
        }

        public void AddCheck(Check check)
        {
            _checks.Add(check);
        }

        public void RemoveCheck(Check check)
        {
            _checks.Remove(check);
        }

        /// <summary>
        /// Order matters: behaviours run first, then position advances by velocity times duration,
        /// then checks see the moved position. Behaviours and checks iterate over a copy, so they
        /// may add or remove behaviours and checks during the loop.
        /// </summary>
        public virtual void Logic(float duration, float time)
        {
            foreach (Behaviour behaviour in this.Behaviours.ToArray())
                behaviour.Logic(duration, time);

            // Example: velocity (10, 0) and duration 0.5 move the entity 5 units to the right.
            this.Position += this.Velocity * duration;

            foreach (Check check in _checks.ToArray())
                check.Logic(duration, time);
        }

        public virtual void FireEvent(string eventName, float duration, float time)
        {
            // An unknown event name is ignored rather than throwing, unlike AddEventAction.
            if (_events.ContainsKey(eventName))
            {
                List<Action> actions = _events[eventName];
                // Iterates the live list, so an action that adds to or removes from this event's
                // list while it runs makes the loop throw InvalidOperationException.
                foreach (Action action in actions)
                    action.Logic(duration);
            }
        }

        /// <summary>
        /// Empty hooks; subclasses override Draw to render and Collide to react to another entity.
        /// </summary>
        public virtual void Draw(float duration, float time)
        {
        }

        public virtual void Collide(Entity other, float duration)
        {
        }
    }
}
