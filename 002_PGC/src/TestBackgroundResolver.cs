/*
 * Answers every background request with a new TestBackground built from the stored feeder and
 * analysis, ignoring the script, so each background draws fresh numbers and differs from the last.
 */
using Yuyuko;
using Yuyuko.Drawables;
using Yuyuko.Script;

namespace PGC
{
	public class TestBackgroundResolver : PluginBackgroundResolver
	{
		private NumberFeeder _numbers;
		private TextAnalysis _text;

		public TestBackgroundResolver(NumberFeeder numbers, TextAnalysis text)
		{
			_numbers = numbers;
			_text = text;
		}

		public override StageBackground ResolveBackground(BackgroundScript  script)
		{
			return new TestBackground(_numbers, _text);
		}
	}
}
