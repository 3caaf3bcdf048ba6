using System.Drawing;

namespace Yuyuko
{
	/// <summary>
	/// Defines alignment options for drawables
	/// </summary>
	public enum DrawAlignment
	{
		Centre,
		BottomLeft,
		TopLeft,
	}

	/// <summary>
	/// Defines blending options for drawables
	/// </summary>
	public enum DrawBlending
	{
		Normal,
		Additive,
		Multiply,
	}

	/// <summary>
	/// Defines sprite sheet glyphs
	/// </summary>
	public struct GlyphData
	{
		public int X;
		public int Y;
		public int Width;
		public int Height;
	}

	/// <summary>
	/// To represent an object that can be drawn
	/// </summary>
	public interface IDrawable
	{
		float Width
		{
			get;
			set;
		}

		float Height
		{
			get;
			set;
		}

		float Red
		{
			get;
			set;
		}

		float Green
		{
			get;
			set;
		}

		float Blue
		{
			get;
			set;
		}

		float Alpha
		{
			get;
			set;
		}

		Color Colour
		{
			get;
			set;
		}

		DrawBlending Blending
		{
			get;
			set;
		}

		/// <summary>
		/// Draws the drawable datatype
		/// </summary>
		/// <param name="position">position in space to draw</param>
		/// <param name="time">elapsed time since load in seconds</param>
		void Draw(Vector position, float duration, float time);

		/// <summary>
		/// Full form with explicit layout, colour, blending and angle, in place of the drawable's
		/// own stored properties; angle is the rotation applied, as FaceTargetModifier adds its
		/// turn to it.
		/// </summary>
		void Draw(Vector position, float duration, float time, DrawAlignment alignment, float height, float width, float red, float green, float blue, float alpha, DrawBlending blending, float angle);

		/// <summary>
		/// Brings the drawable back to its starting state, for example to restart a time-based
		/// animation.
		/// </summary>
		void Reset();
	}
}
