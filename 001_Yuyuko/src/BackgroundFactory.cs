/*
 * Builds a stage background from a background script according to its type. The "simple" and
 * "vertical" types are built here from the script's sprite parameter. Any other type is offered to
 * each plugin resolver in library order, and the first non-null result wins. A plain rectangle
 * background is returned when no resolver produces one.
 */
using System;
using Yuyuko.Script;

namespace Yuyuko
{
    public class BackgroundFactory
    {
        private BackgroundScript _script;

        public BackgroundFactory(BackgroundScript script)
        {
            _script = script;
        }

        public StageBackground GetBackground()
        {
            switch (_script.Type)
            {
                case "simple":
                    return ResolveSimple(_script);
                case "vertical":
                    return ResolveVertical(_script);
                default:
                    foreach (PluginBackgroundResolver res in GameContext.Current.Library.BackgroundResolvers)
                    {
                        StageBackground background = res.ResolveBackground(_script);
                        if (background != null)
                            return background;
                    }
                    return new SimpleBackground(new SimpleRectangle(1f, 1f, 0f, 0f, 0f, 1f));
            }
        }

        private StageBackground ResolveSimple(BackgroundScript script)
        {
            // Both built-in types take their drawable from the "sprite" parameter, resolved
            // against the context root.
            IDrawable sprite = (script.GetParameter("sprite") as SpriteScript).GetDrawable(GameContext.Current.Root);
            return new SimpleBackground(sprite);
        }

        private StageBackground ResolveVertical(BackgroundScript script)
        {
            IDrawable sprite = (script.GetParameter("sprite") as SpriteScript).GetDrawable(GameContext.Current.Root);
            // Speed comes from the factory's own script field, which is the same object passed in
            // as script; the sprite becomes the single tile.
            float speed = _script.GetNumberParam("speed");
            VerticalScrollingBackground bg = new VerticalScrollingBackground();
            bg.Speed = speed;
            bg.AddTile(sprite);
            return bg;
        }
    }
}
