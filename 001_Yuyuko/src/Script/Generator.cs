/*
 * Turns script XML into value sources that can be read as a string, a number or a bool, and are
 * evaluated again on every read. Load chooses the class by element name, ignoring case. It sends
 * bare text to SimpleGenerator and, for any other name, retries on the element's first child. Each
 * Load call wraps an exception from that level with that level's XML, so a failure nested through
 * unknown names arrives as a chain of YuyukoXmlException. Counter and flag readers check
 * context-wide values before those of the current game state, and GeneratorBase passes every read
 * on to an inner generator.
 */
using System;
using System.Globalization;
using System.Xml;

namespace Yuyuko.Script
{
    /// <summary>
    /// Base class for Generator elements.
    /// </summary>
    public class GeneratorBase : ScriptElement, IGenerator
    {
        private IGenerator _innerGenerator;

        public GeneratorBase(IGenerator innerGenerator)
        {
            _innerGenerator = innerGenerator;
        }
        
        /// <summary>
        /// Child generator element.
        /// </summary>
        public IGenerator InnerGenerator
        {
            get { return _innerGenerator; }
        }

        #region IGenerator Members

        /// <summary>
        /// Reads are delegated to the inner generator unless a subclass overrides them.
        /// </summary>
        public virtual string GetString()
        {
            return _innerGenerator.GetString();
        }

        public virtual float GetNumber()
        {
            return _innerGenerator.GetNumber();
        }

        public virtual bool GetBool()
        {
            return _innerGenerator.GetBool();
        }

        #endregion

        /// <summary>
        /// Exposes this object itself as the element's generator.
        /// </summary>
        public override IGenerator Value
        {
            get { return this; }
        }

        /// <summary>
        /// Factory method to construct a Generator from an Xml Node.
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static IGenerator Load(XmlNode source)
        {
            try
            {
                // Names match in any case, so <Random> and <random> both give a RandomGenerator;
                // the text-based readers trim their text first.
                switch (source.Name.ToLower())
                {
                    case "difficulty":
                        return new DifficultyGenerator();
                    case "health":
                        return new HealthGenerator(source);
                    case "counter":
                        return new CounterGenerator(source.InnerText.Trim());
                    case "flag":
                        return new FlagGenerator(source.InnerText.Trim());
                    case "sine":
                        return new SineGenerator(source.InnerText.Trim());
                    case "random":
                        return new RandomGenerator(source.InnerText.Trim());
                    case "tagcount":
                        return new TagCountGenerator(source.InnerText.Trim());
                    case "add":
                        return new AddOperator(source);
                    case "minus":
                        return new MinusOperator(source);
                    case "multiply":
                        return new MultiplyOperator(source);
                    case "divide":
                        return new DivideOperator(source);
                    case "and":
                        return new AndOperator(source);
                    case "or":
                        return new OrOperator(source);
                    case "not":
                        return new NotOperator(source);
                    case "equality":
                        return new EqualityOperator(source);
                    case "notequality":
                        return new NotEqualityOperator(source);
                    case "less":
                        return new LessThanOperator(source);
                    case "greater":
                        return new GreaterThanOperator(source);
                    case "lequal":
                        return new LEqualOperator(source);
                    case "gequal":
                        return new GEqualOperator(source);
                    case "round":
                        return new RoundOperator(source);
                    // #text is the name of a text node; e.g. <speed>3.5</speed> goes through the
                    // default branch to its text child and gives a SimpleGenerator over "3.5".
                    case "#text":
                        return new SimpleGenerator(source.InnerText.Trim());
                    default:
                        // An unknown name falls through to the first child; e.g.
                        // <speed><random>2</random></speed> loads the random element. An element
                        // with no children yields a null child, which fails and is reported as
                        // null source XML, and the outer level then wraps that report.
                        return Load(source.ChildNodes[0]); //Attempt directly loading child element (Value)
                }
            }
            catch (System.Exception e)
            {
                if (source != null)
                    throw new YuyukoXmlException(e, source.OuterXml, "Error loading Generator");
                else
                    throw new YuyukoXmlException(e, null, "Source XML is null");
            }
        }
    }
    
    /// <summary>
    /// Element for returning simple data items.
    /// </summary>
    public class SimpleGenerator : IGenerator
    {
        /// <summary>
        /// Holds the trimmed text, or, in the subclasses, a counter or flag name.
        /// </summary>
        protected string _value;

        /// <summary>
        /// Create new SimpleGenerator.
        /// </summary>
        /// <param name="value">Text contents to parse into specific data type.</param>
        public SimpleGenerator(string value)
        {
            _value = value;
        }

        #region IGenerator Members

        public virtual string GetString()
        {
            return _value;
        }

        public virtual float GetNumber()
        {
            // Parsing happens on every call, not at load, so bad text fails only when it is read.
            // Script numbers use a point as the decimal separator, whatever the machine's culture.
            return Single.Parse(_value, CultureInfo.InvariantCulture);
        }

        public virtual bool GetBool()
        {
            // Boolean.Parse accepts true or false in any case, with surrounding whitespace, and
            // throws on anything else.
            return Boolean.Parse(_value);
        }

        #endregion
    }

    /// <summary>
    /// Return the value assigned to a counter.
    /// </summary>
    public class CounterGenerator : SimpleGenerator
    {
        public CounterGenerator(string counter)
            : base(counter)
        {

        }

        /// <summary>
        /// A context-wide counter shadows a state counter of the same name, so when both exist the
        /// context value is returned; an unknown name reads as 0.
        /// </summary>
        private float GetValue()
        {
            if (GameContext.Current.Counters.ContainsKey(_value))
                return GameContext.Current.Counters[_value];
            IGameState gameState = GameState.Current;
            if (gameState.Counters.ContainsKey(_value))
                return gameState.Counters[_value];
            return 0;
        }

        /// <summary>
        /// Any nonzero value is true, including a negative one.
        /// </summary>
        public override bool GetBool()
        {
            return GetValue() != 0;
        }

        public override float GetNumber()
        {
            return GetValue();
        }

        public override string GetString()
        {
            return GetValue().ToString();
        }
    }

    /// <summary>
    /// Return the toggle state of a flag.
    /// </summary>
    public class FlagGenerator : SimpleGenerator
    {
        public FlagGenerator(string flag)
            : base(flag)
        {

        }

        /// <summary>
        /// A context flag shadows a state flag of the same name, and an unknown flag reads as
        /// false, or as 0 when read as a number.
        /// </summary>
        private bool GetValue()
        {
            if (GameContext.Current.Flags.ContainsKey(_value))
                return GameContext.Current.Flags[_value];
            IGameState gameState = GameState.Current;
            if (gameState.Flags.ContainsKey(_value))
                return gameState.Flags[_value];
            return false;
        }

        public override bool GetBool()
        {
            return GetValue();
        }

        public override float GetNumber()
        {
            return GetValue() ? 1f : 0f;
        }

        public override string GetString()
        {
            return GetValue().ToString();
        }
    }

    /// <summary>
    /// Sine of the game timer during GameState.
    /// </summary>
    public class SineGenerator : IGenerator
    {
        private float _multiplier;

        public SineGenerator(string period)
        {
            float seconds;
            // An unparsable period falls back to a multiplier of 1, which is a period of 2π
            // seconds. A period of 0 makes the multiplier infinite, so the value is NaN.
            if (!Single.TryParse(period, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out seconds))
            {
                _multiplier = 1;
            }
            else
            {
                // For example, a period of 4 gives about 1.571 radians per second, so the value
                // runs 0, 1, 0, -1 at times 0, 1, 2 and 3.
                _multiplier = (float)((2.0 * Math.PI) / seconds);
            }
        }

        public SineGenerator(float period)
        {
            _multiplier = (float)((2.0 * Math.PI) / period);
        }

        private float GetValue()
        {
            // The phase follows GameState.Current.Time, so every sine generator shares the state's
            // clock and starts from zero at time 0.
            return (float)Math.Sin(GameState.Current.Time * _multiplier);
        }

        #region IGenerator Members

        /// <summary>
        /// True on the positive half of each wave.
        /// </summary>
        public bool GetBool()
        {
            return GetValue() > 0;
        }

        public float GetNumber()
        {
            return GetValue();
        }

        public string GetString()
        {
            return GetValue().ToString();
        }

        #endregion
    }

    /// <summary>
    /// Passes its magnitude to GameContext.GetRandomFloat on every read, so each read draws again.
    /// </summary>
    public class RandomGenerator : IGenerator
    {
        private float _magnitude;

        public RandomGenerator(string magnitude)
        {
            float result;

            // Unparsable text gives a magnitude of 1.
            if (!Single.TryParse(magnitude, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result))
            {
                _magnitude = 1;
            }
            else
            {
                _magnitude = result;
            }
        }

        public RandomGenerator(float magnitude)
        {
            _magnitude = magnitude;
        }

        private float GetValue()
        {
            return GameContext.GetRandomFloat(_magnitude);
        }

        public bool GetBool()
        {
            return GetValue() > _magnitude / 2;
        }

        public float GetNumber()
        {
            return GetValue();
        }

        public string GetString()
        {
            return GetValue().ToString();
        }
    }
}
