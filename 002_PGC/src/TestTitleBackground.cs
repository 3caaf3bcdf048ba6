/*
 * Title backdrop of a star field with the earth sliding into view. The earth starts one full
 * height above the screen and moves 20 units per unit of duration until its elevation reaches 0.
 */
using Yuyuko;

namespace PGC
{
	public class TestTitleBackground : StageBackground
	{
		private SimpleBackground _stars;
		private Sprite _earth;
		private float _elevation;

		public TestTitleBackground(NumberFeeder numbers, TextAnalysis text)
		{
			// GetNumber(3) yields 0..3, and only 0 picks stars2.
			if(numbers.GetNumber(3) > 0){
				_stars = new SimpleBackground(new Sprite("./default/stars1.png"));
			}else{
				_stars = new SimpleBackground(new Sprite("./default/stars2.png"));
			}
			_earth = new Sprite("./default/earth.png");
			_elevation = _earth.Height * -1.0f;
		}

		public override void Draw(float duration, float time)
		{
			_elevation += duration * 20;
			if(_elevation > 0) _elevation = 0;
			_stars.Draw(duration, time);
			_earth.Draw(Vector.CreateCartesian(GameContext.Current.Screen.Width / 2, _elevation + _earth.Height / 2), duration, time);
		}
	}
}
