using Yuyuko;

namespace PGC
{
	public partial class DeathState
	{
		/// <summary>
		/// Waits the given seconds before the run ends: Logic ends it once two seconds have
		/// counted, so a death waits 2 and ESC (0) ends it at the next frame.
		/// </summary>
		public DeathState(int delay)
		{
			_elapsed = 2 - delay;
		}

		/// <summary>
		/// The run ends: a SCORE above HIGHSCORE becomes HIGHSCORE and is persisted for this
		/// story's text, and SCORE starts again at 0.
		/// </summary>
		private void RecordScore()
		{
			var counters = GameContext.Current.Counters;
			if (counters["SCORE"] > counters["HIGHSCORE"])
			{
				string key = "HighScore" + PGC.FileHash;
				counters["HIGHSCORE"] = counters["SCORE"];
				counters[key] = counters["SCORE"];
				GameContext.Current.PersistCounter(key);
			}
			counters["SCORE"] = 0;
		}
	}
}
