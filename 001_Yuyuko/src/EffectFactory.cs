/*
 * Builds a runtime effect from one effect script: the script's type, compared without regard to
 * case, selects a built-in effect, and any other type is offered to the plugin effect resolvers in
 * the order the library loaded them. Each built-in reads a sprite parameter and one or two number
 * parameters from the script.
 */
using System;
using Yuyuko.Effects;
using Yuyuko.Script;

namespace Yuyuko
{
    public class EffectFactory
    {
        private EffectScript _script;

        public EffectFactory(EffectScript script)
        {
            _script = script;
        }

        public Effect GetEffect(Entity parent, Vector position)
        {
            // Lower-casing makes "FadeOut" and "fadeout" pick the same case.
            switch(_script.Type.ToLower())
            {
                case "expandfade":
                    return ResolveExpandFade(parent, position);
                case "rotate":
                    return ResolveRotate(parent, position);
                case "fadeout":
                    return ResolveFadeOut(parent, position);
                case "fadein":
                    return ResolveFadeIn(parent, position);
                case "pulsate":
                    return ResolvePulsate(parent, position);
            }

            // The first resolver to return a non-null effect wins; if none does, an exception
            // names the unknown type.
            foreach (PluginEffectResolver resolver in GameContext.Current.Library.EffectResolvers)
            {
                Effect effect = resolver.ResolveEffect(_script, parent, position);

                if (effect != null)
                {
                    return effect;
                }
            }

            throw new Exception("Unknown effect type " + _script.Type);
        }

        protected Effect ResolveExpandFade(Entity parent, Vector position)
        {
            // A sprite parameter that is not a SpriteScript becomes null through the as cast, and
            // the GetDrawable call then throws.
            IDrawable drawable = (_script.GetParameter("sprite") as SpriteScript).GetDrawable(parent);
            float period = _script.GetParameter("period").Value.GetNumber();
            return new ExpandFadeEffect(parent, drawable, period);
        }

        protected Effect ResolveFadeIn(Entity parent, Vector position)
        {
            IDrawable drawable = (_script.GetParameter("sprite") as SpriteScript).GetDrawable(parent);
            float period = _script.GetNumberParam("period");
            return new FadeInEffect(parent, drawable, period);
        }

        protected Effect ResolveFadeOut(Entity parent, Vector position)
        {
            IDrawable drawable = (_script.GetParameter("sprite") as SpriteScript).GetDrawable(parent);
            float period = _script.GetNumberParam("period");
            return new FadeOutEffect(parent, drawable, period);
        }

        protected Effect ResolvePulsate(Entity parent, Vector position)
        {
            IDrawable drawable = (_script.GetParameter("sprite") as SpriteScript).GetDrawable(parent);
            float period = _script.GetNumberParam("period");
            // Pulsate takes two numbers: period sets the fade cycle and lifetime how long the
            // effect stays before it removes itself.
            float lifetime = _script.GetNumberParam("lifetime");
            return new PulsateEffect(parent, drawable, period, lifetime);
        }

        protected Effect ResolveRotate(Entity parent, Vector position)
        {
            IDrawable drawable = (_script.GetParameter("sprite") as SpriteScript).GetDrawable(parent);
            // Rotate reads a speed instead of a period.
            float speed = _script.GetNumberParam("speed");
            return new RotateEffect(parent, drawable, speed);
        }
    }
}
