namespace Yuyuko
{
	/// <summary>
	/// Specifies that an entity can be targeted by MovementStrategies, such as 
	/// aimed or seeking.  The entity can return a direction if used as an aimed
	/// strategy and position if used as a seeking strategy
	/// </summary>
	public interface ITarget
	{
		/// <summary>
		/// Determines the normalized direction vector to this target from start
		/// </summary>
		/// <param name="start">position to start targeting from</param>
		/// <returns>a normalizeed direction vector</returns>
		Vector GetTargetDirection(Vector start);

		/// <summary>
		/// Returns the current position of the target for seeking strategies
		/// </summary>
		/// <returns>position to seek</returns>
		Vector GetTargetPosition();

		/// <summary>
		/// The entity being targeted.
		/// </summary>
		Entity GetTarget();
	}
}
