/*
 * Shows a three-item title menu over a stage background. Each draw renders the background, the
 * wrapped upper-case title near the bottom, the player at a spot chosen by the PGCDirection
 * counter, a speech bubble naming the highlighted item and the title graphic at the top.
 * Directional controls move the selection with wraparound and rebuild the bubble. The fire control
 * starts a nested ShootingState, lets the user pick a new story and hands off to LoaderState, or
 * ends the state.
 */
using System;
using System.IO;

using System.Windows.Forms;
using System.Drawing;

using Yuyuko;

namespace PGC
{	
	public class MenuState : GameState
	{
		/// <summary>
		/// Runs once before the first instance is built, so the "./title.png" texture is registered
		/// before the constructor creates its sprite.
		/// </summary>
		static MenuState()
		{
			// Register the title graphic texture
			GameContext.Current.Library.Textures.Add("./title.png", "./title.png");
		}
		
		TextureFont _font = new TextureFont("./data/trebuchet20.xml");
		/// <summary>
		/// Index of the highlighted item, kept in 0..2: 0 starts the game, 1 chooses a story, 2
		/// leaves.
		/// </summary>
		int selectedItem = 0;
		StageBackground _bg;
		string _title;
		string _currentItem;
		SpeechEffect _effect;
		
		Sprite _titleGraphic;
		
		public MenuState(StageBackground background, string title)
		{
			_bg = background;
			_title = title;
			_currentItem = "START GAME";
			// Builds the first bubble here so that Draw always has an _effect to draw.
			UpdateSpeech();
			
			_titleGraphic = new Sprite("./title.png");
		}
		
		/// <summary>
		/// Removes the previous bubble from the current state before registering the new one on the
		/// player, so old text does not linger beside the new text.
		/// </summary>
		private void UpdateSpeech()
		{
			GameState.Current.RemoveEntity(_effect);
			_effect = new SpeechEffect(GameContext.Current.Player, _currentItem, 0, -1);
			GameState.Current.RegisterEffect(_effect);
		}
		
		public override void Draw (float duration, float time)
		{
			base.Draw (duration, time);
			
			_bg.Draw(duration, time);
			
			// The wrap width is three quarters of the screen, 600 pixels on an 800-pixel screen.
			string title = _font.WrapLines(_title.ToUpper(), 30, (int)Math.Round(GameContext.Current.Screen.Width * 0.75));
			Rectangle titleSize = _font.CalculateSize(title, 30);
			
			// Centres the title, so a 400-pixel-wide title on an 800-pixel screen starts at x =
			// 400 - 200 = 200.
			int x = (GameContext.Current.Screen.Width / 2) - (titleSize.Width / 2);
			
			_font.Draw(x, GameContext.Current.Screen.Height - 50, 30, title);
			
			// Calculate the gun's position
			Vector pos;
			
			// A value of 0 (Horizontal) puts the player a fifth across and halfway down the arena,
			// which is (110, 275) in a 550x550 arena; any other value gives (275, 110).
			if (GameContext.Current.Counters["PGCDirection"] == 0)
				pos = Vector.CreateCartesian(GameContext.Current.Arena.Width / 5, GameContext.Current.Arena.Height / 2);
			else
				pos = Vector.CreateCartesian(GameContext.Current.Arena.Width / 2, GameContext.Current.Arena.Height / 5);
			
			// The player is reactivated and moved every frame, because Die clears Active and an
			// inactive player is not drawn.
			GameContext.Current.Player.Active = true;
			GameContext.Current.Player.Position = pos;
			GameContext.Current.Player.Draw(duration, time);
			
			_effect.Draw(duration, time);
			_effect.DrawOverlay(duration, time);
			
			_titleGraphic.Draw(Vector.CreateCartesian(GameContext.Current.Screen.Width / 2, _titleGraphic.Height / 2), duration, time);
		}
		
		public override void ControlDown(int control, bool state, float degree)
		{
			// The directions move through the menu: Left and Up move up, Right and Down move down;
			// the index wraps across the three items.
			if (control == (int)Controls.Left || control == (int)Controls.Up)
				selectedItem--;
			else if (control == (int)Controls.Right || control == (int)Controls.Down)
				selectedItem++;
			
			// Wraps the index: moving up from 0 gives -1, which becomes 2, and moving down from 2
			// gives 3, which becomes 0.
			if (selectedItem < 0) selectedItem = 2;
			if (selectedItem > 2) selectedItem = 0;
			
			// This runs on every control event, including fire, so the bubble is rebuilt even when
			// the selection has not changed.
			switch(selectedItem)
			{
				case 0:
					_currentItem = "START GAME";
					UpdateSpeech();
					break;
				
				case 1:
					_currentItem = "CHOOSE A NEW STORY";
					UpdateSpeech();
					break;
				
				case 2:
					_currentItem = "LEAVE";
					UpdateSpeech();
					break;
			}
		
			// Check if they hit the FIRE button
			if (control == (int)Controls.Button1)
			{
				switch (selectedItem)
				{
					case 0: // START
						base.StartNestedState(new ShootingState(GameContext.Current.Library.Stages["pgc"].GetStageFactory().GetStage()));
						break;
					case 1: // SELECT STORY
						SelectStory();
						break;
					case 2: // EXIT
						EndState();
						break;
				}
			}
		}
		
		/// <summary>
		/// Saves the working directory and restores it after an accepted choice, since browsing in
		/// the dialog can change it. The chosen file becomes PGC.FileName, and control then passes
		/// to a new LoaderState. If the user cancels, nothing changes.
		/// </summary>
		public void SelectStory()
		{
			string path = Directory.GetCurrentDirectory();
		
			OpenFileDialog ofd = new OpenFileDialog();
			
			DialogResult result = ofd.ShowDialog();
			// Under Mono the closed dialog stays on screen until its window events are handled.
			Application.DoEvents();
			if (result == System.Windows.Forms.DialogResult.OK)
			{
				Directory.SetCurrentDirectory(path);
				PGC.FileName = ofd.FileName;
				HandOffState(new LoaderState());
			}
		}
	}
}
