/*
 * Runs one stage of play. Each logic step resets the time base to 1 before the stage logic runs,
 * and each draw renders the stage, then frames the arena with panels and prints the score line.
 * Control events are forwarded to the current player when there is one, and Button5 also nests a
 * DeathState with argument 0.
 */
using System;
using System.Drawing;

using Yuyuko;

namespace PGC
{
	public class ShootingState : GameStageState
	{
		private TextureFont _font = new TextureFont("trebuchet20.xml");
		private TextureFont _dialogue = new TextureFont("small.xml");
		
		public ShootingState(Stage stage) : base (stage)
		{ }
		
		/// <summary>
		/// Because the time base is reset on every step, a speed change made elsewhere lasts only
		/// until the next logic call.
		/// </summary>
		public override void Logic (float duration, float time)
		{
			// Normalise the speed back to 1
			GameState.Current.TimeBase = 1.0f;
			
			// Defer to the GameStageState
			base.Logic (duration, time);
		}
	
		public override void Draw (float duration, float time)
		{
			// The HUD is drawn second so that its panels cover anything drawn outside the arena.
			DrawGameStuff(duration, time);
			DrawHUDStuff(duration, time);
		}
		
		public void DrawGameStuff (float duration, float time)
		{
			// Defer to the GameStageState
			base.Draw (duration, time);
		}
		
		public void DrawHUDStuff (float duration, float time)
		{
			// A full-opacity rectangle; each panel below gives its own size and colour
			SimpleRectangle panel = new SimpleRectangle(1,1,1,1,1,1);
			// With the 550x550 arena at 25,25, Right and Bottom are both 575. The white top strip
			// is 25 pixels tall and the black one 24, so row 24 stays white as the border.
			Rectangle arena = GameContext.Current.Arena;
			Rectangle screen = GameContext.Current.Screen;
			
			// Draw white panels around the arena
			// TOP
			panel.Draw(Vector.CreateCartesian(0,0), 0, 0, DrawAlignment.TopLeft, arena.Y, screen.Width, 1, 1, 1, 1, DrawBlending.Additive, 0);
			// RIGHT
			panel.Draw(Vector.CreateCartesian(arena.Right,0), 0, 0, DrawAlignment.TopLeft, screen.Height, screen.Width - arena.Right, 1, 1, 1, 1, DrawBlending.Additive, 0);
			// LEFT
			panel.Draw(Vector.CreateCartesian(0,0), 0, 0, DrawAlignment.TopLeft, screen.Height, arena.X, 1, 1, 1, 1, DrawBlending.Additive, 0);
			// BOTTOM
			panel.Draw(Vector.CreateCartesian(0,arena.Bottom), 0, 0, DrawAlignment.TopLeft, screen.Height-arena.Bottom, screen.Width, 1, 1, 1, 1, DrawBlending.Additive, 0);
			
			// Draw black panels, leaving a one-pixel white border around the arena
			// TOP
			panel.Draw(Vector.CreateCartesian(0,0), 0, 0, DrawAlignment.TopLeft, arena.Y-1, screen.Width, 0, 0, 0, 1, DrawBlending.Additive, 0);
			// RIGHT
			panel.Draw(Vector.CreateCartesian(arena.Right+1,0), 0, 0, DrawAlignment.TopLeft, screen.Height, screen.Width-arena.Right+1, 0, 0, 0, 1, DrawBlending.Additive, 0);
			// LEFT
			panel.Draw(Vector.CreateCartesian(0,0), 0, 0, DrawAlignment.TopLeft, screen.Height, arena.X-1, 0, 0, 0, 1, DrawBlending.Additive, 0);
			// BOTTOM
			panel.Draw(Vector.CreateCartesian(0,arena.Bottom+1), 0, 0, DrawAlignment.TopLeft, screen.Height-arena.Bottom+1, screen.Width, 0, 0, 0, 1, DrawBlending.Additive, 0);
			
			// The counters are cast to int and padded to twelve digits, so a score of 1500 prints
			// as 000000001500.
			_dialogue.Draw(2, 2, String.Format("SCORE: {0:D12} HIGHSCORE: {1:D12}", (int)GameContext.Current.Counters["SCORE"], (int)GameContext.Current.Counters["HIGHSCORE"]));
		}
		
		/// <summary>
		/// The player gets the event first. Escape then nests a DeathState over this state without
		/// ending it.
		/// </summary>
		public override void ControlDown (int control, bool state, float degree)
		{
			PlayerEntity player = GameContext.Current.Player;
			
			if (player != null) player.ControlDown(control, state, degree);
			
			// Handle the ESC key
			if (control == (int)Controls.Button5)
				StartNestedState(new DeathState(0));
						
		}
		
		/// <summary>
		/// Releases go only to the player. There is no null player to forward to before the stage
		/// creates one.
		/// </summary>
		public override void ControlUp (int control, bool state, float degree)
		{
			PlayerEntity player = GameContext.Current.Player;
			
			if (player != null) player.ControlUp(control, state, degree);
		}
		
		public override void ControlChange (int control, bool state, float degree)
		{
			PlayerEntity player = GameContext.Current.Player;
			
			if (player != null) player.ControlChange(control, state, degree);
		}
	}
}
