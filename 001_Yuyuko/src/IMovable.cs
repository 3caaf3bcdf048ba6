namespace Yuyuko
{
	/// <summary>
	/// Specifies that the object represented by this interface implements motion state
	/// </summary>
	public interface IMovable : IPositionable
	{
		/// <summary>
		/// Acessor for the velocity state of this entity
		/// </summary>
		Vector Velocity
		{
			// Velocity is kept separately from the position given by IPositionable.
			get;
			set;
		}
	}
}
