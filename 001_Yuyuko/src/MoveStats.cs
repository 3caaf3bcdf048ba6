using System;

namespace Yuyuko
{
	/// <summary>
	/// Object to pair position and velocity state for an entity
	/// </summary>
	public class MoveStats
	{
		private Vector _position;
		private Vector _velocity;

		/// <summary>
		/// Creates a new movemnet stats with specified position and velocity
		/// </summary>
		/// <param name="position"></param>
		/// <param name="velocity"></param>
		public MoveStats(Vector position, Vector velocity)
		{
			_position = position;
			_velocity = velocity;
		}

		/// <summary>
		/// Accessor for the position state
		/// </summary>
		public Vector Position
		{
			get
			{
				// Returns a copy, so changing the result leaves the stored position as it was.
				return new Vector(_position);
			}
			set
			{
				// Copies into the existing vector, so anything holding that vector sees the new
				// values.
				_position.CopyFrom(value);
			}
		}

		/// <summary>
		/// Accessor for the velocity state
		/// </summary>
		public Vector Velocity
		{
			get
			{
				// Unlike Position, this hands back and stores the vector reference itself, so
				// outside changes show through directly.
				return _velocity;
			}
			set
			{
				_velocity = value;
			}
		}
	}
}
