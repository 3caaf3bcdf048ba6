/*
 * Contract for objects that take a float amount of damage.
 */
namespace Yuyuko
{
	public interface IDamageable
	{
		void Damage(float damage);
	}
}
