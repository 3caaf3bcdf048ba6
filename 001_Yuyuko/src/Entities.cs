/*
 * Entity types built from scripts or code. A scriptable entity takes its behaviours and drawable
 * from a named, switchable EntityState, and has player, enemy and bullet variants; sphere entities
 * collide as spheres and are drawn with one drawable. Damage flows from ScriptableBullet.Collide
 * into IDamageable.Damage, which may call Die and, for scriptable entities, remove the entity from
 * GameState.Current.
 */
using System.Collections.Generic;

namespace Yuyuko
{
    public class ScriptableEntity : Entity, ICollidable
    {
        private Collidable _collidable;
        private Dictionary<string, EntityState> _states;
        private EntityState _currentState;
        private bool _invincible;

        /// <summary>
        /// Reads the current state's list, so after SelectState the entity exposes a different set
        /// of behaviours.
        /// </summary>
        public override List<Behaviour> Behaviours
        {
            get
            {
                return _currentState.Behaviours;
            }
        }

        /// <summary>
        /// Gets or sets the current state's drawable only; other states keep their own.
        /// </summary>
        public IDrawable Drawable
        {
            get
            {
                return _currentState.Drawable;
            }
            set
            {
                _currentState.Drawable = value;
            }
        }

        /// <summary>
        /// A default state is created and selected at once, so _currentState is never null, and
        /// Behaviours and Drawable work before any script adds states.
        /// </summary>
        public ScriptableEntity(Entity parent, Vector position)
            : base(parent, position)
        {
            _states = new Dictionary<string, EntityState>();
            AddState("default");
            SelectState("default");
        }

        public void SetCollidable(Collidable collidable)
        {
            _collidable = collidable;
        }

        public void SetDrawable(IDrawable drawable)
        {
            Drawable = drawable;
        }

        public void SetVelocity(Vector velocity)
        {
            Velocity = velocity;
        }

        /// <summary>
        /// A name already present returns the existing state unchanged, so a state can be fetched
        /// and extended by calling this again.
        /// </summary>
        public EntityState AddState(string name)
        {
            if (!_states.ContainsKey(name))
            {
                _states.Add(name, new EntityState(name));
            }
            return _states[name];
        }

        /// <summary>
        /// An unknown name leaves the current state in place. Selecting a state, even the one
        /// already current, resets each of its behaviours and its drawable if one is set, so the
        /// state starts fresh each time it is entered.
        /// </summary>
        public void SelectState(string name)
        {
            if (_states.ContainsKey(name))
            {
                _currentState = _states[name];
                foreach (Behaviour behaviour in _currentState.Behaviours)
                {
                    behaviour.Reset();
                }
                if (_currentState.Drawable != null)
                {
                    _currentState.Drawable.Reset();
                }
            }
        }

        public EntityState CurrentState
        {
            get
            {
                return _currentState;
            }
        }

        public bool Invincible
        {
            get
            {
                return _invincible;
            }
            set
            {
                _invincible = value;
            }
        }

        public Collidable InnerCollidable
        {
            get
            {
                return _collidable;
            }
        }

        /// <summary>
        /// Draw the entity itself, using the drawable of the current state.
        /// </summary>
        /// <param name="duration">The time since the last draw call.</param>
        /// <param name="time">The current time within the simulated environment.</param>
        public override void Draw(float duration, float time)
        {
            // Needs a drawable on the current state; the position is shifted by the context's
            // Offset.
            Drawable.Draw(Position + GameContext.Current.Offset, duration, time);
        }

        /// <summary>
        /// The death event fires while the entity is still active; only then is it deactivated and
        /// removed from the game state.
        /// </summary>
        public void Die()
        {
            // Fire the death event
            FireEvent("death", 0f, 0f);
            Active = false;
            GameState.Current.RemoveEntity(this);
        }
    }

    /// <summary>
    /// The player, controlled by input; Empty stands for no player.
    /// </summary>
    public class PlayerEntity : ScriptableEntity, IDamageable
    {
        public static PlayerEntity Empty;

        /// <summary>
        /// Built on first use of PlayerEntity, so GameContext.Current and its Root must already
        /// exist by then.
        /// </summary>
        static PlayerEntity()
        {
            Empty = new PlayerEntity(GameContext.Current.Root, Vector.Empty);
        }

        public PlayerEntity(Entity parent, Vector position)
            : base(parent, position)
        {
        }

        public virtual void Damage(float damage)
        {
        }

        public virtual void NewState(IGameState newState)
        {
        }

        /// <summary>
        /// The Empty player is never drawn.
        /// </summary>
        public override void Draw(float duration, float time)
        {
            if (this != Empty)
            {
                base.Draw(duration, time);
            }
        }

        /// <summary>
        /// Hides ScriptableEntity.Die instead of overriding it, so a call through a
        /// ScriptableEntity reference runs the base version. This version only sets the context's
        /// player to Empty, without firing the death event or removing the entity.
        /// </summary>
        public new virtual void Die()
        {
            GameContext.Current.Player = Empty;
        }

        public virtual void ControlDown(int control, bool state, float degree)
        {
        }

        public virtual void ControlUp(int control, bool state, float degree)
        {
        }

        public virtual void ControlChange(int control, bool state, float degree)
        {
        }
    }

    public class ScriptableEnemy : ScriptableEntity, IDamageable
    {
        /// <summary>
        /// Zero until SetHealth is called.
        /// </summary>
        private float _health;

        public float Health
        {
            get { return _health; }
        }

        public ScriptableEnemy(Entity parent, Vector position)
            : base(parent, position)
        {
            Invincible = false;
        }

        internal void SetHealth(float health)
        {
            _health = health;
        }

        /// <summary>
        /// Ignored while invincible or inactive. The damage event fires before health drops, and at
        /// zero or below the enemy dies, which deactivates it so later hits do nothing. Health 10
        /// hit by 4 three times goes to 6, then 2, then -2, and the enemy dies.
        /// </summary>
        public void Damage(float damage)
        {
            if (!Invincible && Active)
            {
                FireEvent("damage", 0f, 0f);
                _health -= damage;
                if (_health <= 0)
                {
                    Die();
                }
            }
        }

    }

    /// <summary>
    /// Bullets implemented in a script.
    /// </summary>
    public class ScriptableBullet : ScriptableEntity
    {
        /// <summary>
        /// Zero until SetDamage is called.
        /// </summary>
        private float _damage;
        
        /// <summary>
        /// Create a new instance of ScriptableBullet.
        /// </summary>
        /// <param name="parent">The parent of this bullet.</param>
        /// <param name="position">The position of this bullet.</param>
        public ScriptableBullet(Entity parent, Vector position)
            : base(parent, position)
        {
        }

        public void SetDamage(float damage)
        {
            _damage = damage;
        }

        /// <summary>
        /// Respond to a collision.
        /// </summary>
        /// <remarks>If the other entity is damageable, then call Damage on it.
        /// </remarks>
        public override void Collide(Entity other, float duration)
        {
            // The other entity is damaged first. Then the bullet dies unless it is invincible or
            // already inactive, so a later collision after dying does not run Die again.
            if (other is IDamageable)
            {
                (other as IDamageable).Damage(_damage);
            }
            if (!Invincible && Active)
            {
                Die();
            }
        }
    }

    /// <summary>
    /// Entity that collides as a sphere.
    /// </summary>
    public class SphereEntity : Entity, ICollidable
    {
        private CollidableSphere _collidable;

        public Collidable InnerCollidable
        {
            get
            {
                return _collidable;
            }
        }

        public float Radius
        {
            get
            {
                return _collidable.Radius;
            }
        }

        public SphereEntity(Entity parent, float radius, Vector position)
            : this(parent, radius, position, Vector.Empty)
        {
        }

        public SphereEntity(Entity parent, float radius, Vector position, Vector velocity)
            : base(parent, position, velocity)
        {
            // The sphere is tied to this entity and carries the collision radius.
            _collidable = new CollidableSphere(radius, this);
        }
    }

    /// <summary>
    /// Sphere entity drawn with a single drawable.
    /// </summary>
    public class SimpleSphereEntity : SphereEntity
    {
        protected IDrawable _drawable;
        protected float _drawWidth;
        protected float _drawHeight;

        /// <summary>
        /// Takes the drawable's width as the radius, and the chain then doubles it for drawing. A
        /// width of 16 gives a collision radius of 16 and a 32 by 32 drawing.
        /// </summary>
        public SimpleSphereEntity(Entity parent, Vector position, IDrawable drawable)
            : this(parent, drawable.Width, position, drawable)
        {
        }

        public SimpleSphereEntity(Entity parent, float radius, Vector position, IDrawable drawable)
            : this(parent, radius, radius, position, drawable)
        {
        }

        public SimpleSphereEntity(Entity parent, float collideRadius, float drawRadius, Vector position, IDrawable drawable)
            : this(parent, collideRadius, drawRadius * 2f, drawRadius * 2f, position, drawable)
        {
        }

        public SimpleSphereEntity(Entity parent, float collideRadius, float drawWidth, float drawHeight, Vector position, IDrawable drawable)
            : base(parent, collideRadius, position)
        {
            _drawable = drawable;
            _drawWidth = drawWidth;
            _drawHeight = drawHeight;
        }

        public override void Draw(float duration, float time)
        {
            // Drawn centred on the offset position, unrotated, scaled to the stored size, in the
            // drawable's own colour and blending.
            _drawable.Draw(Position + GameContext.Current.Offset, duration, time, DrawAlignment.Centre, _drawHeight, _drawWidth,
                _drawable.Red, _drawable.Green, _drawable.Blue, _drawable.Alpha, _drawable.Blending, 0f);
        }
    }

    /// <summary>
    /// Simple sphere entity with hit points.
    /// </summary>
    public class SimpleSphereEnemy : SimpleSphereEntity, IDamageable
    {
        /// <summary>
        /// Reduced by each Damage call.
        /// </summary>
        protected float _hitPoints;

        public SimpleSphereEnemy(Entity parent, float hitPoints, Vector position, IDrawable drawable)
            : this(parent, hitPoints, drawable.Width, position, drawable)
        {
        }

        public SimpleSphereEnemy(Entity parent, float hitPoints, float radius, Vector position, IDrawable drawable)
            : this(parent, hitPoints, radius, radius, position, drawable)
        {
        }

        public SimpleSphereEnemy(Entity parent, float hitPoints, float collideRadius, float drawRadius, Vector position, IDrawable drawable)
            : this(parent, hitPoints, collideRadius, drawRadius * 2f, drawRadius * 2f, position, drawable)
        {
        }

        public SimpleSphereEnemy(Entity parent, float hitPoints, float collideRadius, float drawWidth, float drawHeight, Vector position, IDrawable drawable)
            : base(parent, collideRadius, drawWidth, drawHeight, position, drawable)
        {
            _hitPoints = hitPoints;
        }

        /// <summary>
        /// There is no invincibility or activity guard here. Every hit that leaves hit points at
        /// zero or below calls Die, which does nothing unless a subclass overrides it.
        /// </summary>
        public void Damage(float damage)
        {
            _hitPoints -= damage;
            if (_hitPoints <= 0)
            {
                Die();
            }
        }

        public virtual void Die()
        {
        }
    }

    /// <summary>
    /// Simple sphere entity that is drawn facing its direction.
    /// </summary>
    public class SimpleDirectionalSphereEntity : SimpleSphereEntity
    {
        /// <summary>
        /// Adds only constructors, which follow the same radius and size chain as
        /// SimpleSphereEntity.
        /// </summary>
        public SimpleDirectionalSphereEntity(Entity parent, Vector position, IDrawable drawable)
            : this(parent, drawable.Width, position, drawable)
        {
        }

        public SimpleDirectionalSphereEntity(Entity parent, float radius, Vector position, IDrawable drawable)
            : this(parent, radius, radius, position, drawable)
        {
        }

        public SimpleDirectionalSphereEntity(Entity parent, float collideRadius, float drawRadius, Vector position, IDrawable drawable)
            : this(parent, collideRadius, drawRadius * 2f, drawRadius * 2f, position, drawable)
        {
        }

        public SimpleDirectionalSphereEntity(Entity parent, float collideRadius, float drawWidth, float drawHeight, Vector position, IDrawable drawable)
            : base(parent, collideRadius, drawWidth, drawHeight, position, drawable)
        {
        }
    }
}
