/*
 * Ignores the script's contents and resolves every background to the same SimpleBackground, built
 * from one fixed rectangle.
 */
using Yuyuko;

namespace PGC
{
	public class SimpleBackgroundResolver : PluginBackgroundResolver
	{
		public override StageBackground ResolveBackground (Yuyuko.Script.BackgroundScript script)
		{
			return new SimpleBackground(new SimpleRectangle(1,1,0,0,0,1));
		}
	}
}
