/*
 * Builds a five-layer scrolling stage background whose tile sequences are drawn from the
 * NumberFeeder. Each frame it draws the layers back to front: sky, ground row, two cloud layers
 * and a middle row. The set speeds rise from 20 to 100, so nearer layers move faster.
 */
using Yuyuko;

namespace PGC
{
	public class TestBackground : StageBackground
	{
		private HorizontalScrollingBackground _sky;
		private HorizontalScrollingBackground _bg;
		private HorizontalScrollingBackground _clouds1;
		private HorizontalScrollingBackground _clouds2;
		private HorizontalScrollingBackground _mid;

		public TestBackground(NumberFeeder numbers, TextAnalysis text)
		{
			Sprite sky = new Sprite("./default/sky.png");
			_sky = new HorizontalScrollingBackground(true);
			_sky.AddTile(sky);

			_bg = new HorizontalScrollingBackground(true);
			_bg.Speed = 20;

			Sprite[] bgTiles = new Sprite[]{
				new Sprite("./default/bg-r-0.png"),
				new Sprite("./default/bg-r-1.png"),
				new Sprite("./default/bg-r-2.png"),
				new Sprite("./default/bg-r-3.png")
			};
			// The row gets 200 to 400 tiles. Each t is drawn from 1..6, and the values 4..6 become
			// tile 0, so bg-r-0 takes three of the six possible values.
			for(int i = numbers.GetRange(200, 400); i > 0; i--){
				int t = numbers.GetRange(1, 6);
				if(t > 3) t = 0;
				_bg.AddTile(bgTiles[t]);
			}

			_clouds1 = new HorizontalScrollingBackground(true);
			_clouds1.Speed = 30;
			_clouds1.AddTile(new Sprite("./default/bg-c-1.png"));

			_clouds2 = new HorizontalScrollingBackground(true);
			_clouds2.Speed = 40;
			_clouds2.AddTile(new Sprite("./default/bg-c-2.png"));

			_mid = new HorizontalScrollingBackground(true);
			_mid.Speed = 100;
			Sprite[] midTiles = new Sprite[]{
				new Sprite("./default/bg-m-1.png"),
				new Sprite("./default/bg-m-2.png"),
				new Sprite("./default/bg-m-3.png"),
				new Sprite("./default/bg-m-4.png"),
				new Sprite("./default/bg-m-5.png"),
				new Sprite("./default/bg-m-6.png"),
				new Sprite("./default/bg-m-7.png"),
				new Sprite("./default/bg-m-8.png"),
				new Sprite("./default/bg-m-9.png"),
				new Sprite("./default/bg-m-10.png")
			};
			for(int i = numbers.GetRange(200, 400); i > 0; i--){
				// t runs from 0 to 20: values 0..9 pick bg-m-1..10, and 10..20 insert a rectangle
				// 20 to 200 wide with zero alpha, leaving a gap. That means 11 of the 21 values
				// give a gap.
				int t = numbers.GetNumber(20);
				if(t > 9){
					SimpleRectangle rect = new SimpleRectangle(numbers.GetRange(20, 200), 1, 1, 1, 1, 0);
					_mid.AddTile(rect);
				}else{
					_mid.AddTile(midTiles[t]);
				}
			}
		}

		public override void Draw(float duration, float time)
		{
			_sky.Draw(duration, time);
			_bg.Draw(duration, time);
			_clouds1.Draw(duration, time);
			_clouds2.Draw(duration, time);
			_mid.Draw(duration, time);
		}
	}
}
