using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Yuyuko.Actions;
using Yuyuko.Drawables;

namespace Yuyuko.Script
{
    /// <summary>
    /// Class <c>SpriteScript</c> handles the loading of sprite nodes from a yuyuko document.
    /// </summary>
    public class SpriteScript : ParameterisedScriptElement
    {
        /// <summary>
        /// Zero width means no size was scripted, so SetUpDrawable leaves the drawable's own
        /// dimensions untouched.
        /// </summary>
        private float _width;
        private float _height;
        private bool _directional;
        private string _sprite;
        
        /// <value>Gets or sets the red colour component. Defaults to 1.</value>
        public float Red
        {
            get { return this._red; }
            set { this._red = value; }
        }
        /// <value>Gets or sets the green colour component. Defaults to 1.</value>
        public float Green
        {
            get { return this._green; }
            set { this._green = value; }
        }
        /// <value>Gets or sets the blue colour component. Defaults to 1.</value>
        public float Blue
        {
            get { return this._blue; }
            set { this._blue = value; }
        }
        private float _red = 1;
        private float _green = 1;
        private float _blue = 1;
        private float _alpha = 1;
        /// <summary>
        /// Stays Normal unless a blend attribute is given; unknown blend names also fall back to
        /// Normal.
        /// </summary>
        private DrawBlending _blend;
        
        /// <value>Gets a completely empty sprite</value>
        public static SpriteScript Empty;


        /// <summary>
        /// Constructs a <c>SpriteScript</c>
        /// </summary>
        public SpriteScript()
        {
        }

        /// <summary>
        /// Constructs a <c>SpriteScript</c> with default direction and the provided dimensions and
        /// colours.
        /// </summary>
        /// <param name="width">The width of the sprite</param>
        /// <param name="height">The hieght of the sprite</param>
        /// <param name="red">The red colour component</param>
        /// <param name="blue">The blue colour component</param>
        /// <param name="green">The green colour component</param>
        /// <param name="alpha">The alpha component</param>
        public SpriteScript (float width, float height, float red, float blue, float green, float alpha)
        {
            this._width = width;
            this._height = height;
            this._red = red;
            this._blue = blue;
            this._green = green;
            this._alpha = alpha;
        }

        static SpriteScript ()
        {
            SpriteScript.Empty = new SpriteScript();
        }
        
        /// <summary>Loads a SpriteScript from the provided XmlNode</summary>
        /// <param name="source">The XmlNode to extract the sprite data from</param>
        /// <returns>The loaded SpriteScript</returns>
        public static SpriteScript Load (XmlNode source)
        {
            try
            {
                // A missing node or one with only whitespace text is treated as no sprite and
                // shares the Empty instance instead of failing.
                if ((source == null) || (source.InnerText.Trim() == string.Empty))
                    return SpriteScript.Empty;

                SpriteScript toLoad = new SpriteScript();
                // Parameters and properties such as "type" are read first; the attribute reads
                // below do not depend on them.
                toLoad.LoadParameterisedScriptElement(source);

                XmlAttribute widthAtt = source.Attributes["width"];
                XmlAttribute heightAtt = source.Attributes["height"];
                XmlAttribute directionAtt = source.Attributes["directional"];
                XmlAttribute blendAtt = source.Attributes["blend"];
                XmlAttribute redAtt = source.Attributes["red"];
                XmlAttribute greenAtt = source.Attributes["green"];
                XmlAttribute blueAtt = source.Attributes["blue"];
                XmlAttribute alphaAtt = source.Attributes["alpha"];

                // A single dimension makes the sprite square, so width="8" alone gives 8 by 8, and
                // the same holds for height alone.
                if (widthAtt != null)
                {
                    toLoad._width = float.Parse(widthAtt.Value, CultureInfo.InvariantCulture);
                    if (heightAtt == null)
                        toLoad._height = toLoad._width;
                }

                if (heightAtt != null)
                {
                    toLoad._height = float.Parse(heightAtt.Value, CultureInfo.InvariantCulture);
                    if (widthAtt == null)
                        toLoad._width = toLoad._height;
                }
                
                if (directionAtt != null)
                {
                    // Case-insensitive, so "true" and "True" both count; any other value,
                    // including "yes", leaves it false.
                    toLoad._directional = (directionAtt.Value.ToUpper() == "TRUE");
                }

                if (blendAtt != null)
                {
                    switch (blendAtt.Value)
                    {
                        case "add":
                            toLoad._blend = DrawBlending.Additive;
                            break;

                        case "multiply":
                            toLoad._blend = DrawBlending.Multiply;
                            break;

                        // The default label shares the "normal" case, so any unrecognised value
                        // quietly becomes Normal blending.
                        default:
                        case "normal":
                            toLoad._blend = DrawBlending.Normal;
                            break;
                    }
                }

                if (redAtt != null)
                {
                    // Numbers use a point as the decimal separator, whatever the machine's culture.
                    toLoad._red = float.Parse(redAtt.Value, CultureInfo.InvariantCulture);
                }
                
                if (greenAtt != null)
                {
                    toLoad._green = float.Parse(greenAtt.Value, CultureInfo.InvariantCulture);
                }
                
                if (blueAtt != null)
                {
                    toLoad._blue = float.Parse(blueAtt.Value, CultureInfo.InvariantCulture);
                }

                if (alphaAtt != null)
                {
                    toLoad._alpha = float.Parse(alphaAtt.Value, CultureInfo.InvariantCulture);
                }

                // The trimmed inner text is the texture name that ResolveSimple looks up in the
                // library.
                toLoad._sprite = source.InnerText.Trim();
                
                return toLoad;
            }
            catch (Exception ex)
            {
                if (source != null)
                    throw new YuyukoXmlException(ex, source.OuterXml, "Error loading SpriteScript");
                else
                    throw new YuyukoXmlException(ex, null, "Source XML is null");
            }
        }
        
        /// <value>Gets the (named) type of the drawable that this sprite represents</value>
        public string Type
        {
            get
            {
                // With no "type" property the sprite resolves as a plain textured sprite.
                if (this.Properties.ContainsKey("type"))
                    return this.Properties["type"];
                else
                    return "simple";
            }
        }
        
        /// <value>Gets or sets whether the sprite is directional</value>
        public bool Directional
        {
            get { return this._directional; }
            set { this._directional = value; }
        }

        /// <value>Gets or sets the name of the sprite</value>
        public string Sprite
        {
            get { return this._sprite; }
            set { this._sprite = value; }
        }

        /// <summary>
        /// Gets the represented IDrawable for the provided Entity, this will create a new instance.
        /// </summary>
        /// <param name="parent">The owner of the generated IDrawable</param>
        /// <returns>The generated IDrawable</returns>
        public IDrawable GetDrawable (Entity parent)
        {
            if (this == SpriteScript.Empty)
                return new BlankDrawable();

            // Unknown type names fall through to ResolveSimple instead of raising an error.
            switch (this.Type)
            {
                case "fadein":
                    return this.ResolveFadeIn(parent);

                case "rotate":
                    return this.ResolveRotate(parent);

                case "composite":
                    return this.ResolveComposite(parent);

                case "random":
                    return this.ResolveRandom(parent);

                case "facetarget":
                    return this.ResolveFaceTarget(parent);

                case "animated":
                    return this.ResolveAnimated(parent);

                case "rect":
                    return this.ResolveRectangle(parent);

                default:
                    return this.ResolveSimple(parent);
            }
        }

        /// <summary>
        /// Sets up the variables that are generic across all modifiers.
        /// </summary>
        /// <param name="parent">The owner of the script</param>
        /// <param name="drawable">A instance to be wrapped in any further generics</param>
        /// <returns>The generic-wrapped IDrawable</returns>
        public IDrawable SetUpDrawable (Entity parent, IDrawable drawable)
        {
            // Height is copied only together with width; a height-only sprite still has its width
            // filled in by Load, so this check covers it.
            if (this._width != 0)
            {
                drawable.Width = this._width;
                drawable.Height = this._height;
            }
            // Colour and blending are applied on every path that calls this, overwriting values
            // the inner drawable set itself.
            drawable.Blending = this._blend;
            drawable.Red = this._red;
            drawable.Blue = this._blue;
            drawable.Green = this._green;
            drawable.Alpha = this._alpha;

            // The direction wrapper goes outermost, so it turns the whole stack including fade or
            // rotate wrappers.
            if (this._directional)
                return new EntityDirectionModifier(parent, drawable);
            else
                return drawable;
        }

        /// <summary>
        /// Generates a simple scriptable sprite from the associated data.
        /// </summary>
        /// <param name="parent">The owner of the drawable</param>
        /// <returns>The generated IDrawable</returns>
        public IDrawable ResolveSimple (Entity parent)
        {
            // Throws if _sprite is not a key in the texture library; Load wraps nothing here
            // because this runs at spawn time.
            IDrawable result = new ScriptableSprite(parent, TextureCache.GetTexture(GameContext.Current.Library.Textures[this._sprite]));

            return this.SetUpDrawable(parent, result);
        }

        /// <summary>
        /// Generates a simple rectangle based on the associated data.
        /// </summary>
        /// <param name="parent">The owner of the drawable</param>
        /// <returns>The generated IDrawable</returns>
        public IDrawable ResolveRectangle (Entity parent)
        {
            // Does not go through SetUpDrawable, so "directional" and "blend" have no effect on
            // rectangles.
            return new SimpleRectangle(this._width, this._height, this._red, this._green, this._blue, this._alpha);
        }

        /// <summary>
        /// Wraps the contained object in a FadeInModifier based on the sprite and the period provided.
        /// </summary>
        /// <param name="parent">The owner of the drawable</param>
        /// <returns>The wrapped drawable</returns>
        public IDrawable ResolveFadeIn (Entity parent)
        {
            // A missing or non-sprite "sprite" parameter yields an invisible drawable rather than
            // an error.
            SpriteScript spriteScript = (this.GetParameter("sprite") as SpriteScript);
            if (spriteScript == null)
                return new BlankDrawable();

            // Period defaults to 1 when the parameter is absent.
            float period = this.GetNumberParam("period", 1);
            IDrawable result = new FadeInModifier(spriteScript.GetDrawable(parent), period);

            return this.SetUpDrawable(parent, result);
        }

        /// <summary>
        /// Wraps the contained object in a TimedRotateModifier based on the sprite and speed provided
        /// </summary>
        /// <param name="parent">The owner of the drawable</param>
        /// <returns>The wrapped drawable</returns>
        public IDrawable ResolveRotate (Entity parent)
        {
            SpriteScript spriteScript = (this.GetParameter("sprite") as SpriteScript);
            if (spriteScript == null)
                return new BlankDrawable();

            float speed = this.GetNumberParam("speed", 1);
            IDrawable result = new TimedRotateModifier(parent, spriteScript.GetDrawable(parent), speed);
            return this.SetUpDrawable(parent, result);
        }

        /// <summary>
        /// Gets a composite drawable form the provided sprites.
        /// </summary>
        /// <param name="parent">The owner of the drawables</param>
        /// <returns>The resolved drawable</returns>
        public IDrawable ResolveComposite (Entity parent)
        {
            CompositeDrawable result = new CompositeDrawable();
            
            // Children with non-sprite elements are skipped; an empty item list produces an empty
            // composite.
            foreach (KeyValuePair<float, ScriptElement> item in this.Items.Values)
            {
                SpriteScript script = (item.Value as SpriteScript);
                if (script != null)
                {
                    result.AddPart(script.GetDrawable(parent));
                }
            }

            return this.SetUpDrawable(parent, result);
        }

        /// <summary>
        /// Resolves the contained drawables into a <c>RandomDrawable</c>.
        /// </summary>
        /// <param name="parent">The owning entity of the <c>IDrawable</c>s</param>
        /// <returns>The generated <c>RandomDrawable</c></returns>
        public IDrawable ResolveRandom (Entity parent)
        {
            RandomDrawable result = new RandomDrawable();
            
            foreach (KeyValuePair<float, ScriptElement> item in this.Items.Values)
            {
                SpriteScript script = (item.Value as SpriteScript);
                if (script != null)
                {
                    result.AddPart(script.GetDrawable(parent));
                }
            }

            return this.SetUpDrawable(parent, result);
        }

        /// <summary>
        /// Resolves the contained drawables into a looping animation
        /// </summary>
        /// <param name="parent">The owning entity of the <c>IDrawable</c>s</param>
        /// <seealso cref="Yuyuko.Drawables.AnimatedDrawable" />
        /// <returns>The generated <c>AnimatedDrawable</c></returns>
        public IDrawable ResolveAnimated (Entity parent)
        {
            // Animations loop unless the script sets looping to false.
            bool looping = this.GetBoolParam("looping", true);
            AnimatedDrawable result = new AnimatedDrawable(looping);

            foreach (KeyValuePair<float, ScriptElement> item in this.Items.Values)
            {
                SpriteScript script = (item.Value as SpriteScript);
                if (script != null)
                {
                    // The item key doubles as the frame's duration in the animation.
                    float duration = item.Key;
                    result.AddFrame(script.GetDrawable(parent), duration);
                }
            }

            return this.SetUpDrawable(parent, result);
        }

        /// <summary>
        /// Wraps the contained IDrawable in a FaceTargetModifier
        /// </summary>
        /// <param name="parent">The owner of the scripted drawable</param>
        /// <seealso cref="Yuyuko.Drawables.FaceTargetModifier"></seealso>
        /// <returns>The generated FaceTargetModifier</returns>
        public IDrawable ResolveFaceTarget (Entity parent)
        {
            SpriteScript spriteScript = (this.GetParameter("sprite") as SpriteScript);
            if (spriteScript == null)
                return new BlankDrawable();

            // The target is resolved once per created drawable, bound to this parent.
            ITarget target = TargetResolver.ResolveTarget(this.GetParameter("target"), parent);

            FaceTargetModifier result = new FaceTargetModifier(target, spriteScript.GetDrawable(parent));
            return this.SetUpDrawable(parent, result);
        }
    }
}
