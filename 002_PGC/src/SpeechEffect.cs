/*
 * Draws a speech bubble below an entity. Once `pause` has passed, it shows the text in upper case,
 * wrapped at 200 wide, on a white box with a small marker until pause plus period, and then
 * removes itself. A period of -1 keeps it permanently visible.
 */
using Yuyuko;

namespace PGC
{
	internal class SpeechEffect : EntityEffect
	{
		private static TextureFont _dialogue = new TextureFont("./data/tiny.xml");
		private float _elapsed;
		private float _pause;
		private float _end;
		private string _text;
		private bool _permanent;

		public SpeechEffect(Entity parent, string text, float pause, float period) : base(parent)
		{
			_text = text;
			_elapsed = 0;
			_pause = pause;
			_end = period + pause;
			_permanent = period == -1;
		}

		public override void Logic(float duration, float time)
		{
			base.Logic(duration, time);
			_elapsed += duration;
			if(_elapsed > _end && !_permanent) GameState.Current.RemoveEntity(this);
		}

		public override void DrawOverlay(float duration, float time)
		{
			base.Draw(duration, time);
			// Timed bubbles also hide while the parent is inactive; permanent ones ignore both the
			// timing and activity.
			if((_elapsed >= _pause && _elapsed <= _end && Parent.Active) || _permanent){
				int x = (int)System.Math.Round(Parent.Position.X + GameContext.Current.Offset.X);
				int y = (int)System.Math.Round(Parent.Position.Y + GameContext.Current.Offset.Y);
				
				string text = _text.ToUpper();
				text = _dialogue.WrapLines(text, 12, 200);

				System.Drawing.Rectangle textBounds = _dialogue.CalculateSize(text, 12);
				SimpleRectangle bg = new SimpleRectangle(textBounds.Width + 20, textBounds.Height + 24, 1, 1, 1, 1);
				// The box's left edge is half the text width to the left of the entity and 30
				// below it, which centres the text on the entity; the text sits 10 in from the box
				// edge.
				Vector bgPos = Vector.CreateCartesian(x - textBounds.Width / 2, y + 30);
				Vector textPos = Vector.CreateCartesian(bgPos.X + 10, bgPos.Y + textBounds.Height);

				bg.Draw(bgPos, duration, time);
				// The font is static and shared by every bubble, so it is switched to black for
				// the text and restored to white, which the marker and the next bubble rely on.
				_dialogue.Blue = 0;
				_dialogue.Green = 0;
				_dialogue.Red = 0;
				_dialogue.Draw(textPos.X, textPos.Y, 12, text);
				_dialogue.Blue = 1;
				_dialogue.Green = 1;
				_dialogue.Red = 1;
				_dialogue.Draw(x - 10, y + 22, 12, "\\");
			}
		}
	}
}
