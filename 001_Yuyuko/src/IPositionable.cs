namespace Yuyuko
{
	/// <summary>
	/// Defines an interface for anything that can be positioned
	/// </summary>
	public interface IPositionable
	{
		/// <summary>
		/// Accessor for the position of this entity
		/// </summary>
		Vector Position
		{
			// Implementations may return either a copy or a shared reference, as MoveStats shows
			// by doing each for its two vectors.
			get;
			set;
		}
	}
}
