namespace Yuyuko
{
	/// <summary>
	/// Specifies that the object represented implements a colliable segment
	/// </summary>
	public interface ICollidable
	{
		/// <summary>
		/// The collidable component
		/// </summary>
		Collidable InnerCollidable { get; }
	}
}
