/*
 * Once more than two time units of Logic duration have passed, the score is recorded and EndState
 * is called twice on the current game state. The player is then placed at a start point that
 * depends on the PGCDirection counter.
 */
using Yuyuko;

namespace PGC
{
	public partial class DeathState : NestedGameState
	{
		private float _elapsed;
		public DeathState() : this(0)
		{
			
		}

		public override void Logic(float duration, float time)
		{
			_elapsed += duration;
			base.Logic(duration, time);

			if(_elapsed > 2){
				RecordScore();
				 GameState.Current.EndState();
				GameState.Current.EndState();
				Vector start;
				// A counter of 0 starts the player a fifth of the way across at mid-height; any
				// other value starts it at mid-width, a fifth of the way down.
				if(GameContext.Current.Counters["PGCDirection"] == 0){
					start = Vector.CreateCartesian(GameContext.Current.Arena.Width / 5, GameContext.Current.Arena.Height / 2);
				}else{
					start = Vector.CreateCartesian(GameContext.Current.Arena.Width / 2, GameContext.Current.Arena.Height / 5);
				}
				GameContext.Current.Player.Position = start;
			}
		}

		public override void ControlDown(int control, bool state, float degree)
		{
			// Button5 (ESC) skips the wait and pops both states, but leaves the player's position
			// unchanged.
			if(control == (int)Controls.Button5){
				RecordScore();
				GameState.Current.EndState();
				GameState.Current.EndState();
			}
		}
	}
}
