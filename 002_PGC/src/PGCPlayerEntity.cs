/*
 * Defines a player that dies on any collision or any amount of damage. Dying spawns the library's
 * "explode" effect, plays a sound and marks the player inactive, and it nests a DeathState with
 * argument 2 unless one is already current. An inactive player is not drawn.
 */
using Yuyuko;

namespace PGC
{
	public class PGCPlayerEntity : PlayerEntity
	{
		public PGCPlayerEntity(Entity parent, Vector position) : base(parent, position)
		{
		}

		public override void Collide (Entity other, float duration)
		{
			this.Die();
		}

		public override void Damage (float damage)
		{
			this.Die();
		}

		public override void Die ()
		{
			// Create a new explosion effect
			GameState.Current.RegisterEffect(
				GameContext.Current.Library.Effects["explode"].GetFactory().GetEffect(this, this.Position));
			// Play the death sound
			SoundCache.PlaySound(SoundCache.GetSound("./default/pdie.wav"));
			
			// Mark this Entity as inactive
			this.Active = false;
			
			// This check keeps a second death during the DeathState from nesting another one.
			if (!(GameState.Current is DeathState))
				GameState.Current.StartNestedState(new DeathState(2));
		}
		
		public override void Draw (float duration, float time)
		{
			if (Active) base.Draw (duration, time);
		}
	}
}
