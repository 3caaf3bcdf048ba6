/*
 * Holds the running game's state: entity lists by kind, background, stage, clock, difficulty,
 * flags and counters, plus a static Current that the rest of the game reads. In GameState,
 * registrations and removals made during a frame are queued; the live lists change only inside
 * CleanUp, which Logic runs. GameStateBase links states into a parent/child chain, and
 * StartNestedState, HandOffState and EndState move GameState.Current along it. NestedGameState
 * holds no game data of its own and forwards to Parent, sending input either to its own handlers
 * or upward, depending on PassInput.
 */
using System;
using System.Collections.Generic;

using Tao.OpenGl;

using SdlDotNet.Core;
using SdlDotNet.Graphics;
using SdlDotNet.Input;

namespace Yuyuko
{
    public abstract class GameStateBase
    {
        private IGameState _parent;
        private IGameState _child;
        /// <summary>
        /// Flags and counters use case-insensitive keys, so "Boss" and "boss" name one entry.
        /// </summary>
        private Dictionary<string, bool> _stateFlags;
        private Dictionary<string, float> _stateCounters;

        /// <summary>
        /// Pushes newState below this one. It becomes this state's child, gets this state as its
        /// parent and becomes GameState.Current; EndState on it later returns here.
        /// </summary>
        public void StartNestedState(IGameState newState)
        {
            _child = newState;
            // The cast lets the abstract base pass itself as IGameState; it fails at runtime if the
            // subclass does not implement the interface.
            _child.Parent = (IGameState)this;
            GameState.Current = _child;
        }

        /// <summary>
        /// Replaces this state with newState at the same level: the parent, if any, now points to
        /// newState as its child. With no parent, newState becomes current without one, so its own
        /// EndState will quit the application.
        /// </summary>
        public void HandOffState(IGameState newState)
        {
            if (_parent != null)
            {
                _parent.Child = newState;
                newState.Parent = _parent;
            }
            GameState.Current = newState;
        }

        /// <summary>
        /// Returns to the parent and clears the parent's child slot. A state with no parent is the
        /// bottom of the chain, so ending it quits the application.
        /// </summary>
        public void EndState()
        {
            if (_parent != null)
            {
                _parent.Child = null;
                GameState.Current = _parent;
            }
            else
            {
                Events.QuitApplication();
            }
        }

        public IGameState Parent { get { return _parent; } set { _parent = value; } }
        public IGameState Child { get { return _child; } set { _child = value; } }

        /// <summary>
        /// NestedGameState overrides Flags and Counters to return its parent's, so a nested level
        /// reads and writes the same tables as the state it was nested on.
        /// </summary>
        public virtual Dictionary<string, bool> Flags { get { return _stateFlags; } }

        public virtual Dictionary<string, float> Counters { get { return _stateCounters; } }

        public GameStateBase()
        {
            _stateFlags = 
                new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);
            _stateCounters = 
                new Dictionary<string, float>(StringComparer.InvariantCultureIgnoreCase);
        }
    }

    /// <summary>
    /// The concrete state that holds entity data. Each entity kind has a live list, read through
    /// the *List properties, and a pending-add list; removals of every kind share one queue.
    /// </summary>
    public class GameState : GameStateBase, IGameState
    {
        public virtual StageBackground Background { get { return _background; } }

        /// <summary>
        /// In this class these return the live lists themselves rather than copies, and they only
        /// change when CleanUp runs.
        /// </summary>
        public virtual IEnumerable<Entity> BulletList { get { return _bulletList; } }

        public virtual IEnumerable<Entity> BonusList { get { return _bonusList; } }

        public virtual IEnumerable<Entity> EnemyList { get { return _enemyList; } }

        public virtual IEnumerable<Entity> ShotList { get { return _shotList; } }

        public virtual IEnumerable<Entity> EffectList { get { return _effectList; } }
        
        public virtual Stage GameStage { get { return _gameStage; } set { _gameStage = value; } }

        public virtual float TimeBase { get { return _timeBase; } set { _timeBase = value; } }

        /// <summary>
        /// Sum of the durations passed to Logic, not its time argument.
        /// </summary>
        public virtual float Time { get { return _time; } }

        public virtual float Difficulty
        {
            get { return _difficulty; }
            // Zero is rejected with an exception; any other value, negative included, is accepted.
            set { if (value == 0) { throw new Exception("Difficulty cannot be 0"); } else { _difficulty = value; } }
        }

        public virtual void RegisterBackground(StageBackground background)
        {
            _background = background;
        }

        /// <summary>
        /// Queues the bullet, marks it active at once and fires its spawn event immediately with
        /// zero duration and time. Spawn handlers therefore run before the bullet appears in
        /// BulletList at the next CleanUp.
        /// </summary>
        public virtual void RegisterBullet(Entity bullet)
        {
            _bulletAddList.Add(bullet);
            bullet.Active = true;
            bullet.FireEvent("spawn",0f, 0f);
            
        }

        /// <summary>
        /// Bonuses, enemies, shots and effects follow the same queue, activate and spawn order as
        /// bullets.
        /// </summary>
        public virtual void RegisterBonus(Entity bonus)
        {
            _bonusAddList.Add(bonus);
            bonus.Active = true;
            bonus.FireEvent("spawn", 0f,0f);
        }

        public virtual void RegisterEnemy(Entity enemy)
        {
            _enemyAddList.Add(enemy);
            enemy.Active = true;
            enemy.FireEvent("spawn", 0f, 0f);
        }

        public virtual void RegisterShot(Entity shot)
        {
            _shotAddList.Add(shot);
            shot.Active = true;
            shot.FireEvent("spawn", 0f, 0f);
        }

        public virtual void RegisterEffect(Entity effect)
        {
            _effectAddList.Add(effect);
            effect.Active = true;
            effect.FireEvent("spawn", 0f, 0f);
        }

        /// <summary>
        /// Only queues the entity; it stays in its list and active until CleanUp. Queuing it twice
        /// does no harm, because the second removal finds nothing to remove.
        /// </summary>
        public virtual void RemoveEntity(Entity entity)
        {
            _removeList.Add(entity);
        }

        /// <summary>
        /// Matches tags case-insensitively among enemies, bullets and effects. Live matches are
        /// queued for removal; pending matches are dropped from their add lists at once, so they
        /// never go live. A null tag argument throws, and entities with no tag never match.
        /// </summary>
        public virtual void RemoveEntity(string tag)
        {
            tag = tag.ToLower();
            foreach (Entity enemy in _enemyList)
            {
                if (enemy.Tag != null && enemy.Tag.ToLower() == tag)
                {
                    RemoveEntity(enemy);
                }
            }
            // ToArray copies the pending list so that matches can be removed from the original
            // while looping.
            foreach (Entity enemy in _enemyAddList.ToArray())
            {
                if (enemy.Tag != null && enemy.Tag.ToLower() == tag)
                {
                    _enemyAddList.Remove(enemy);
                }
            }
            foreach (Entity bullet in _bulletList)
            {
                if (bullet.Tag != null && bullet.Tag.ToLower() == tag)
                {
                    RemoveEntity(bullet);
                }
            }
            foreach (Entity bullet in _bulletAddList.ToArray())
            {
                if (bullet.Tag != null && bullet.Tag.ToLower() == tag)
                {
                    _bulletAddList.Remove(bullet);
                }
            }
            foreach (Entity effect in _effectList)
            {
                if (effect.Tag != null && effect.Tag.ToLower() == tag)
                {
                    RemoveEntity(effect);
                }
            }
            foreach (Entity effect in _effectAddList.ToArray())
            {
                if (effect.Tag != null && effect.Tag.ToLower() == tag)
                {
                    _effectAddList.Remove(effect);
                }
            }
        }

        public event KeyEventHandler OnKeyPress;

        public event KeyEventHandler OnKeyRelease;

        static GameState()
        {
            // A static constructor runs before any static member is used, so the lock exists
            // before Current is first read.
            _currentLock = new object();
        }

        public GameState() : base()
        {
            // A fresh state starts with a plain rectangle background until RegisterBackground
            // replaces it.
            _background = new SimpleBackground(new SimpleRectangle(1.0f, 1.0f, 0.0f, 0.0f, 0.0f, 1.0f));
            _bulletList = new List<Entity>();
            _enemyList = new List<Entity>();
            _shotList = new List<Entity>();
            _bonusList = new List<Entity>();
            _bulletAddList = new List<Entity>();
            _enemyAddList = new List<Entity>();
            _shotAddList = new List<Entity>();
            _bonusAddList = new List<Entity>();
            _effectAddList = new List<Entity>();
            _effectList = new List<Entity>();
            _removeList = new List<Entity>();
            // Difficulty and TimeBase start at 1 and the clock at 0; this field write does not go
            // through the setter's zero check.
            _difficulty = 1;
            _timeBase = 1;
            _time = 0;
        }

        private static IGameState _current;
        private static object _currentLock;
        protected float _timeBase;
        protected float _difficulty;
        protected Stage _gameStage;
        protected float _time;

        protected StageBackground _background;
        protected List<Entity> _bulletList;
        protected List<Entity> _enemyList;
        protected List<Entity> _shotList;
        protected List<Entity> _bonusList;
        protected List<Entity> _bulletAddList;
        protected List<Entity> _enemyAddList;
        protected List<Entity> _shotAddList;
        protected List<Entity> _bonusAddList;
        protected List<Entity> _effectList;
        protected List<Entity> _effectAddList;
        protected List<Entity> _removeList;

        /// <summary>
        /// Created lazily with double-checked locking. The outer test skips the lock once a state
        /// exists, and the inner test stops two threads that both saw null from creating two
        /// states. The setter assigns without the lock, and GameStateBase uses it to switch states.
        /// </summary>
        public static IGameState Current
        {
            get
            {
                if (_current == null)
                {
                    lock (_currentLock)
                    {
                        if (_current == null)
                        {
                            _current = new GameState();
                        }
                    }
                }
                return _current;
            }
            set { _current = value; }
        }

        /// <summary>
        /// Additions run before removals, so an entity both pending addition and queued for removal
        /// in the same frame ends up removed and inactive.
        /// </summary>
        public virtual void CleanUp()
        {
            // Pending entities join their live lists in the order they were registered.
            foreach (Entity newBullet in _bulletAddList)
            {
                _bulletList.Add(newBullet);
            }
            foreach (Entity newEnemy in _enemyAddList)
            {
                _enemyList.Add(newEnemy);
            }
            foreach (Entity newShot in _shotAddList)
            {
                _shotList.Add(newShot);
            }
            foreach (Entity newEffect in _effectAddList)
            {
                _effectList.Add(newEffect);
            }
            foreach (Entity newBonus in _bonusAddList)
            {
                _bonusList.Add(newBonus);
            }
            // A removed entity is taken out of every list, whatever its kind, and marked inactive;
            // null entries are skipped.
            foreach (Entity entity in _removeList)
            {
                if (entity != null)
                {
                    _enemyList.Remove(entity);
                    _bulletList.Remove(entity);
                    _shotList.Remove(entity);
                    _effectList.Remove(entity);
                    _bonusList.Remove(entity);
                    entity.Active = false;
                }
            }
            // All queues are emptied, so each registration or removal takes effect only once.
            _bulletAddList.Clear();
            _enemyAddList.Clear();
            _shotAddList.Clear();
            _effectAddList.Clear();
            _bonusAddList.Clear();
            _removeList.Clear();
        }

        /// <summary>
        /// Advances the clock by duration, then applies this frame's queued additions and removals.
        /// </summary>
        public virtual void Logic(float duration, float time)
        {
            this._time += duration;
            CleanUp();
        }

        public virtual void Draw(float duration, float time)
        {
        }

        /// <summary>
        /// Copies only the stage reference; the lists, clock and difficulty stay as they are.
        /// </summary>
        public void CopyFrom(IGameState state)
        {
            GameStage = state.GameStage;
        }

        /// <summary>
        /// Pending bullets are dropped at once. Live ones are only queued, so they stay in
        /// BulletList until the next CleanUp.
        /// </summary>
        public void ClearBullets()
        {
            _bulletAddList.Clear();
            foreach (Entity bullet in _bulletList)
            {
                RemoveEntity(bullet);
            }
        }

        /// <summary>
        /// Raises OnKeyPress for its subscribers; with none, the key has no effect.
        /// </summary>
        public virtual void KeyPress(Key key)
        {
            if (OnKeyPress != null)
            {
                OnKeyPress(key);
            }
        }

        public virtual void KeyRelease(Key key)
        {
            if (OnKeyRelease != null)
            {
                OnKeyRelease(key);
            }
        }

        /// <summary>
        /// Controller and mouse input do nothing in this class; subclasses override these methods.
        /// </summary>
        public virtual void ControlChange(int control, bool state,float degree) { }
        public virtual void ControlUp(int control,bool state,float degree) { }
        public virtual void ControlDown(int control, bool state, float degree) { }

        public virtual void MouseChange(Vector position) { }
    }

    /// <summary>
    /// A state nested on another that owns no entities, stage or clock. Each of its game members
    /// forwards to Parent, so Parent must be set before any of them is used; StartNestedState sets
    /// it. Only input handling differs, and it depends on PassInput.
    /// </summary>
    public class NestedGameState : GameStateBase, IGameState
    {
        public NestedGameState() : base() { }

        protected event KeyEventHandler _onKeyPress;
        protected event KeyEventHandler _onKeyRelease;

        /// <summary>
        /// When true, keys, controls and mouse moves go to the parent. When false, key presses and
        /// releases go to this state's own handlers, and controls and mouse moves are dropped.
        /// </summary>
        protected bool _passInput;
        public bool PassInput { get { return _passInput; } set { _passInput = value; } }

        public override Dictionary<string, float> Counters { get { return Parent.Counters; } }

        public override Dictionary<string, bool> Flags { get { return Parent.Flags; } }

        #region IGameState Members

        public StageBackground Background { get { return Parent.Background; } }

        public IEnumerable<Entity> BulletList { get { return Parent.BulletList; } }

        public IEnumerable<Entity> BonusList { get { return Parent.BonusList; } }

        public void CleanUp()
        {
            Parent.CleanUp();
        }

        public float Difficulty { get { return Parent.Difficulty; } set { Parent.Difficulty = value; } }

        public virtual void Draw(float duration, float time)
        {
            Parent.Draw(duration, time);
        }

        public IEnumerable<Entity> EffectList { get { return Parent.EffectList; } }

        public IEnumerable<Entity> EnemyList { get { return Parent.EnemyList; } }

        public Stage GameStage { get { return Parent.GameStage; } set {Parent.GameStage = value; } }

        /// <summary>
        /// With PassInput false and no handler of its own, the key is not passed up to the parent.
        /// </summary>
        public virtual void KeyPress(Key key)
        {
            if (_passInput)
            {
                Parent.KeyPress(key);
            }        
            else if (_onKeyPress != null)
            {
                _onKeyPress(key);
            }
        }

        public virtual void KeyRelease(Key key)
        {
            if (_passInput)
            {
                Parent.KeyRelease(key);
            }
            else if (_onKeyRelease != null)
            {
                _onKeyRelease(key);
            }
        }

        /// <summary>
        /// Runs the parent's Logic, so the parent keeps advancing its clock and applying queued
        /// changes while this state is current.
        /// </summary>
        public virtual void Logic(float duration, float time)
        {
            Parent.Logic(duration, time);
        }

        public void RegisterBackground(StageBackground background)
        {
            Parent.RegisterBackground(background);
        }

        public void RegisterBullet(Entity bullet)
        {
            Parent.RegisterBullet(bullet);
        }

        public void RegisterBonus(Entity bonus)
        {
            Parent.RegisterBonus(bonus);
        }

        public void RegisterEnemy(Entity enemy)
        {
            Parent.RegisterEnemy(enemy);
        }

        public void RegisterEffect(Entity effect)
        {
            Parent.RegisterEffect(effect);
        }

        public void RegisterShot(Entity shot)
        {
            Parent.RegisterShot(shot);
        }

        public void RemoveEntity(Entity entity)
        {
            Parent.RemoveEntity(entity);
        }

        public void RemoveEntity(string tag)
        {
            Parent.RemoveEntity(tag);
        }

        public void ClearBullets()
        {
            Parent.ClearBullets();
        }

        public IEnumerable<Entity> ShotList { get { return Parent.ShotList; } }

        public virtual float TimeBase { get { return Parent.TimeBase; } set { Parent.TimeBase = value; } }

        public virtual float Time { get { return Parent.Time; } }

        /// <summary>
        /// Sets the stage through the forwarding property, so it is the parent's stage that
        /// changes.
        /// </summary>
        public void CopyFrom(IGameState state)
        {
            GameStage = state.GameStage;
        }

        #endregion

        /// <summary>
        /// PassInput is checked when a handler subscribes, so changing it later leaves existing
        /// handlers where they were attached; removal takes a handler from this state's own list
        /// when it is there, otherwise from the parent's.
        /// </summary>
        public event KeyEventHandler OnKeyPress
        {
            add
            {
                if (_passInput)
                {
                    Parent.OnKeyPress += value;
                }
                else
                {
                    _onKeyPress += value;
                }
            }
            remove
            {
                // Delegates are immutable, so own keeps the list as it was. If removal leaves the
                // list equal to it, value was not subscribed here and is removed from the parent
                // instead.
                KeyEventHandler own = _onKeyPress;
                _onKeyPress -= value;
                if (_onKeyPress == own)
                {
                    Parent.OnKeyPress -= value;
                }
            }
        }

        public event KeyEventHandler OnKeyRelease
        {
            add
            {
                if (_passInput)
                {
                    Parent.OnKeyRelease += value;
                }
                else
                {
                    _onKeyRelease += value;
                }
            }
            remove
            {
                // The same test as for OnKeyPress decides where the handler is removed from.
                KeyEventHandler own = _onKeyRelease;
                _onKeyRelease -= value;
                if (_onKeyRelease == own)
                {
                    Parent.OnKeyRelease -= value;
                }
            }
        }

        /// <summary>
        /// Dropped unless PassInput is set; this state has no handler of its own for controller or
        /// mouse input.
        /// </summary>
        public virtual void ControlChange(int control, bool state,float degree)
        {
            if (_passInput)
            {
                Parent.ControlChange(control, state, degree);
            }
        }

        public virtual void ControlUp(int control, bool state,float degree)
        {
            if (_passInput)
            {
                Parent.ControlUp(control, state, degree);
            }
        }

        public virtual void ControlDown(int control, bool state,float degree)
        {
            if (_passInput)
            {
                Parent.ControlDown(control, state,degree);
            }
        }

        public virtual void MouseChange(Vector position)
        {
            if (_passInput)
            {
                Parent.MouseChange(position);
            }
        }
    }
}
