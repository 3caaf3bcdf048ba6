using System;

using Yuyuko;
using Yuyuko.Script;

namespace PGC
{
	public class PGCBehaviourResolver : PluginBehaviourResolver
	{
		public override Behaviour ResolveBehaviour (ActionScript script, Entity parent)
		{
			// Switch based on the name of the type (we don't need the path)
			// We switch strings in lowercase so that it's case insensitive.
			switch (script.Type.ToLower())
			{
				case "damageplayer":
					return ResolveDamagePlayer(script, parent);
				case "damageenemies":
					return ResolveDamageEnemies(script, parent);
				case "removebullets":
					return ResolveRemoveBullets(script, parent);
				case "speech":
					// A speech action with no text shows "...".
					return new SpeechBehaviour(parent, script.GetStringParam("text", "..."));
			}
			
			// No defined behaviour, so return null
			return null;
		}
		
		private Behaviour ResolveDamagePlayer(ActionScript script, Entity parent)
		{
			float damage = script.GetNumberParam("damage");
			
			return new DamagePlayerBehaviour(parent, damage);
		}
		
		private Behaviour ResolveDamageEnemies(ActionScript script, Entity parent)
		{
			float damage = script.GetNumberParam("damage");
			
			return new DamageEnemiesBehaviour(parent, damage);
		}
		
		private Behaviour ResolveRemoveBullets(ActionScript script, Entity parent)
		{
			return new RemoveBulletsBehaviour(parent);
		}
	}
}

/// <summary>
/// Behaviour that subtracts health from the player over time so long as
/// the parent of this behaviour is colliding with the player's hitbox.
/// </summary>
public class DamagePlayerBehaviour : Behaviour
{
	private float _damage;

	public DamagePlayerBehaviour(Entity parent, float damage) : base(parent)
	{
		_damage = damage;
	}
	
	public override void Logic (float duration, float time)
	{
		if(Parent is ICollidable)
		{
			if (GameContext.Current.Player != null && GameContext.Current.Player.InnerCollidable != null &&
			    GameContext.Current.Player.InnerCollidable.Collide((Parent as ICollidable).InnerCollidable))
			{
				// Damage player
				GameContext.Current.Player.Damage(_damage * duration);
			}
		}
	}
}

/// <summary>
/// Behaviour that damages enemies defined as long as the parent's CollisionShape
/// is intersecting the enemies.
/// </summary>
class DamageEnemiesBehaviour : Behaviour
{
	private float _damage;

	public DamageEnemiesBehaviour(Entity parent, float damage) : base(parent)
	{
		_damage = damage;
	}
	
	public override void Logic (float duration, float time)
	{
		if(Parent is ICollidable)
		{
			foreach (Entity enemy in GameState.Current.EnemyList)
			{
				if (enemy is ICollidable && enemy is IDamageable && (enemy as ICollidable).InnerCollidable.Collide((Parent as ICollidable).InnerCollidable))
				{
					// Damage enemy
					(enemy as IDamageable).Damage(_damage * duration);
				}
			}
		}
	}
}

/// <summary>
/// Behaviour that removes bullets defined as long as the parent's CollisionShape
/// is intersecting the bullets.  Great for bombs!
/// </summary>
class RemoveBulletsBehaviour : Behaviour
{
	public RemoveBulletsBehaviour(Entity parent) : base(parent)
	{
	}
	
	public override void Logic (float duration, float time)
	{
		if(Parent is ICollidable)
		{
			foreach (Entity bullet in GameState.Current.BulletList)
			{
				// Entities are removed while the bullet list is enumerated, so this relies on
				// RemoveEntity not changing that list at once.
				if (bullet is ICollidable && (bullet as ICollidable).InnerCollidable.Collide((Parent as ICollidable).InnerCollidable))
				{
					// Remove bullet
					GameState.Current.RemoveEntity(bullet);
				}
			}
		}
	}
}
