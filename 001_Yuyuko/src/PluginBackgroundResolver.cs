/*
 * Abstract hook that turns a background script into a stage background.
 */
using Yuyuko.Script;
namespace Yuyuko
{
    public abstract class PluginBackgroundResolver
    {
        public abstract StageBackground ResolveBackground(BackgroundScript script);
    }
}
