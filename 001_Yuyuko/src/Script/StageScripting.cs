/*
 * Loads stage script elements from XML. ParameterisedScriptElement reads named parameters and an
 * ordered list of timed items, and it offers typed lookups over them. Each subclass's static Load
 * creates an instance, runs the shared loading, then reads its own attributes and child elements.
 * EntityScript gathers what describes an entity, EnemyScript adds health, and CollisionScript
 * turns its type and radius into a collision shape. Every loader rethrows failures as
 * YuyukoXmlException with the element's XML, so errors from inner steps arrive wrapped once per
 * level.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;

namespace Yuyuko.Script
{
    public class ParameterisedScriptElement : ScriptElement
    {
        /// <summary>
        /// Keys are case-insensitive, so lookups ignore the casing used in the XML.
        /// </summary>
        protected Dictionary<string, ScriptElement> _parameters;
        /// <summary>
        /// Keyed by load position (0, 1, 2, ...), so the sorted list keeps document order. Each
        /// value pairs the item's period with its element.
        /// </summary>
        protected SortedList<int, KeyValuePair<float, ScriptElement>> _items;
        public SortedList<int, KeyValuePair<float, ScriptElement>> Items { get { return _items; } }

        protected ParameterisedScriptElement()
        {
            _parameters = new Dictionary<string, ScriptElement>(
                StringComparer.InvariantCultureIgnoreCase);
            _items = new SortedList<int, KeyValuePair<float, ScriptElement>>();
        }

        /// <summary>
        /// Runs the base ScriptElement loading first, then parameters, then items. Only direct
        /// children named parameter and item are read.
        /// </summary>
        protected void LoadParameterisedScriptElement(XmlNode source)
        {
            try
            {
                LoadScriptElement(source);
                foreach (XmlNode parameter in source.SelectNodes("./parameter"))
                {
                    // Parameters with no name attribute or no child nodes are skipped. A repeated
                    // name, in any casing, makes Dictionary.Add throw, which fails the whole load.
                    XmlAttribute nameAttribute = parameter.Attributes["name"];
                    if (nameAttribute != null)
                    {
                        string name = nameAttribute.Value;
                        if (parameter.ChildNodes.Count > 0)
                        {
                            // Several child nodes are passed to Load as one list; a single child
                            // is loaded on its own.
                            if (parameter.ChildNodes.Count > 1)
                            {
                                _parameters.Add(name, Load(parameter.ChildNodes));
                            }
                            else
                            {
                                _parameters.Add(name, Load(parameter.ChildNodes[0]));
                            }
                        }
                    }
                }

                foreach (XmlNode item in source.SelectNodes("./item"))
                {
                    // Period defaults to 1. A value that is not a number makes float.Parse throw,
                    // and the load fails.
                    XmlAttribute periodAttribute = item.Attributes["period"];
                    float period;
                    if (periodAttribute == null)
                    {
                        period = 1;
                    }
                    else
                    {
                        // The XML uses a point as the decimal separator, whatever the machine's
                        // culture.
                        period = float.Parse(periodAttribute.Value, CultureInfo.InvariantCulture);
                    }
                    if (item.ChildNodes.Count > 0)
                    {
                        if (item.ChildNodes.Count > 1)
                        {
                            // The key is the count so far. With three items where the second has
                            // no children, the first gets 0 and the third gets 1, since empty
                            // items are skipped without taking a key.
                            _items.Add(_items.Count, new KeyValuePair<float, ScriptElement>(period, Load(item.ChildNodes)));
                        }
                        else
                        {
                            _items.Add(_items.Count, new KeyValuePair<float, ScriptElement>(period, Load(item.ChildNodes[0])));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (source != null)
                {
                    throw new YuyukoXmlException(e, source.OuterXml,
                        "Error loading script element parameters");
                }
                else
                {
                    throw new YuyukoXmlException(e, null, "Source XML is null");
                }
            }
        }

        /// <summary>
        /// Throws YuyukoException instead of returning null when the name is missing.
        /// </summary>
        public ScriptElement GetParameter(string name)
        {
            if (_parameters.ContainsKey(name))
            {
                return _parameters[name];
            }
            else
            {
                throw new YuyukoException("Parameter {0} not found.", name);
            }
        }

        /// <summary>
        /// Wraps the text in a SimpleGenerator inside a GeneratorBase, so it can stand where a
        /// loaded parameter would.
        /// </summary>
        public void SetParameter(string name, string value)
        {
            SetParameter(name, new GeneratorBase(new SimpleGenerator(value)));
        }

        /// <summary>
        /// Overwrites an existing parameter of the same name, ignoring case, or adds a new one.
        /// </summary>
        public void SetParameter(string name,ScriptElement value)
        {
            if (_parameters.ContainsKey(name))
            {
                _parameters[name] = value;
            }
            else
            {
                _parameters.Add(name, value);
            }
        }

        /// <summary>
        /// Returns a new list holding each key in the casing it was first stored with.
        /// </summary>
        public List<string> GetParameterNames()
        {
            List<string> names = new List<string>();
            foreach (KeyValuePair<string, ScriptElement> param in _parameters)
            {
                names.Add(param.Key);
            }
            return names;
        }

        public bool HasParameter(string name)
        {
            return _parameters.ContainsKey(name);
        }

        /// <summary>
        /// Reads through the parameter's Value on each call; a missing name throws from
        /// GetParameter.
        /// </summary>
        public float GetNumberParam(string name)
        {
            return GetParameter(name).Value.GetNumber();
        }

        /// <summary>
        /// The default applies only when the name is absent. The string and bool getters below
        /// follow the same pattern.
        /// </summary>
        public float GetNumberParam(string name, float defaultValue)
        {
            if (_parameters.ContainsKey(name))
            {
                return _parameters[name].Value.GetNumber();
            }
            else
            {
                return defaultValue;
            }
        }

        public string GetStringParam(string name)
        {
            return GetParameter(name).Value.GetString();
        }

        public string GetStringParam(string name, string defaultValue)
        {
            if (_parameters.ContainsKey(name))
            {
                return _parameters[name].Value.GetString();
            }
            else
            {
                return defaultValue;
            }
        }

        public bool GetBoolParam(string name)
        {
            return GetParameter(name).Value.GetBool();
        }

        public bool GetBoolParam(string name, bool defaultValue)
        {
            if (_parameters.ContainsKey(name))
            {
                return _parameters[name].Value.GetBool();
            }
            else
            {
                return defaultValue;
            }
        }
    }

    /// <summary>
    /// A condition description with an optional type attribute, kept as written. GetFactory builds
    /// a new StageConditionFactory on each call.
    /// </summary>
    public class StageConditionScript : ParameterisedScriptElement
    {
        private string _type;
        public string Type { get { return _type; } set { _type = value; } }

        public static StageConditionScript Load(XmlNode source)
        {
            try
            {
                StageConditionScript condition = new StageConditionScript();
                condition.LoadParameterisedScriptElement(source);
                XmlAttribute typeAttribute = source.Attributes["type"];
                if (typeAttribute != null)
                {
                    condition._type = typeAttribute.Value;
                }
                return condition;
            }
            catch (Exception e)
            {
                if (source != null)
                {
                    throw new YuyukoXmlException(e, source.OuterXml,
                        "Error loading StageConditionScript");
                }
                else
                {
                    throw new YuyukoXmlException(e, null, "Source XML is null");
                }
            }
        }

        public StageConditionFactory GetFactory()
        {
            return new StageConditionFactory(this);
        }
    }

    /// <summary>
    /// Describes an entity: its sprite, collision shape, starting velocity, behaviours, checks,
    /// named event action lists and named states. The constructor is protected, so instances come
    /// from subclasses, which call LoadEntityScript from their own Load.
    /// </summary>
    public class EntityScript : ParameterisedScriptElement
    {
        private string _name;
        private VectorScript _velocity;
        private SpriteScript _sprite;
        private CollisionScript _collide;

        private List<ActionScript> _behaviours;
        private Dictionary<string, List<ActionScript>> _events;
        private Dictionary<string, EntityStateScript> _states;
        private List<CheckScript> _checks;

        public SpriteScript Sprite { get { return _sprite; } set { _sprite = value; } }

        public VectorScript Velocity { get { return _velocity; } set { _velocity = value; } }

        public CollisionScript Collide { get { return _collide; } set { _collide = value; } }

        public List<ActionScript> Behaviours { get { return _behaviours; } }

        public Dictionary<string, List<ActionScript>> Events { get { return _events; } }

        public Dictionary<string, EntityStateScript> States { get { return _states; } }

        public List<CheckScript> Checks { get { return _checks; } }

        public string Name { get { return _name; } set { _name = value; } }


        protected EntityScript()
        {
            _behaviours = new List<ActionScript>();
            // Event names match whatever their case. States use the default comparer, so their
            // keys are stored lowercased on load and must be looked up in lowercase.
            _events = new Dictionary<string,List<ActionScript>>(
                StringComparer.InvariantCultureIgnoreCase);
            _checks = new List<CheckScript>();
            _states = new Dictionary<string, EntityStateScript>();
        }

        protected void LoadEntityScript(XmlNode source)
        {
            try
            {
                LoadParameterisedScriptElement(source);
                // Name falls back to an empty string when the name property is absent.
                _name = Properties.ContainsKey("name") ? Properties["name"] : string.Empty;

                XmlNode spriteSource = source.SelectSingleNode("./sprite");
                _sprite = SpriteScript.Load(spriteSource);

                XmlNode collideSource = source.SelectSingleNode("./collide");
                // CollisionScript.Load accepts a missing collide element and returns a script with
                // no type.
                _collide = CollisionScript.Load(collideSource);

                XmlNode velocitySource = source.SelectSingleNode("./velocity");
                // A missing velocity element gives VectorScript.Empty rather than null.
                if (velocitySource != null)
                {
                    _velocity = VectorScript.Load(velocitySource);
                }
                else
                {
                    _velocity = VectorScript.Empty;
                }

                // Behaviours are kept in document order; only behaviour elements inside a
                // behaviours element are read.
                XmlNodeList behaviourSources =
                    source.SelectNodes("./behaviours/behaviour");
                foreach (XmlNode behaviourSource in behaviourSources)
                {
                    ActionScript behaviour = ActionScript.Load(behaviourSource);
                    _behaviours.Add(behaviour);
                }

                // Checks come from direct check children, in document order.
                XmlNodeList checkSources = source.SelectNodes("./check");
                foreach (XmlNode checkSource in checkSources)
                {
                    CheckScript check = CheckScript.Load(checkSource);
                    this._checks.Add(check);
                }

                // Event elements sharing a name, in any casing, add their actions to one list. An
                // event without a name attribute fails the whole load.
                XmlNodeList eventSources = source.SelectNodes("./event");
                foreach (XmlNode eventSource in eventSources)
                {
                    XmlAttribute nameAttribute = eventSource.Attributes["name"];
                    if (nameAttribute != null)
                    {
                        string name = nameAttribute.InnerText;
                        List<ActionScript> actions;
                        if (_events.ContainsKey(name))
                        {
                            actions = _events[name];
                        }
                        else
                        {
                            actions = new List<ActionScript>();
                            _events.Add(name, actions);
                        }
                        foreach (XmlNode actionSource in
                            eventSource.SelectNodes("./action"))
                        {
                            actions.Add(ActionScript.Load(actionSource));
                        }
                    }
                    else
                    {
                        throw new Exception("Un-named event on entity "+this._name);
                    }
                }

                XmlNodeList stateSources = source.SelectNodes("./state");
                foreach (XmlNode stateSource in stateSources)
                {
                    XmlAttribute nameAttribute = stateSource.Attributes["name"];
                    if (nameAttribute == null)
                    {
                        throw new YuyukoXmlException(stateSource.OuterXml,
                            "State must have name attribute");
                    }
                    string name = nameAttribute.Value;
                    // Names are lowercased before adding, so "Idle" and "idle" collide and the
                    // second one throws.
                    States.Add(name.ToLower(), EntityStateScript.Load(stateSource));
                }
            }
            catch (Exception e)
            {
                if (source != null)
                {
                    throw new YuyukoXmlException(e, source.OuterXml,
                        "Error loading EntityScript");
                }
                else
                {
                    throw new YuyukoXmlException(e, null, "Source XML is null");
                }
            }
        }
        
        /// <summary>
        /// There is no factory at this level; EnemyScript overrides this to return an EnemyFactory.
        /// </summary>
        public virtual EntityFactory GetFactory()
        {
            return null;
        }
    }

    public class EnemyScript : EntityScript
    {
        protected IGenerator _health;
        /// <summary>
        /// Reads the generator each time Health is read; no number is cached.
        /// </summary>
        public float Health { get { return _health.GetNumber(); } }

        public EnemyScript() : base() { }

        public static EnemyScript Load(XmlNode source)
        {
            try
            {
                EnemyScript enemyScript = new EnemyScript();
                // Loads the shared entity parts first, then health. Any failure is wrapped with
                // the enemy's XML.
                enemyScript.LoadEntityScript(source);
                XmlNode healthSource = source.SelectSingleNode("./health");
                if (healthSource != null)
                {
                    // Only the first child node of the health element is used.
                    ScriptElement health = ScriptElement.Load(healthSource.ChildNodes[0]);
                    enemyScript._health = health.Value;
                }
                else
                {
                    // No health element means a health of 0.
                    enemyScript._health = new SimpleGenerator("0");
                }
                return enemyScript;
            }
            catch (Exception e)
            {
                if (source != null)
                {
                    throw new YuyukoXmlException(e, source.OuterXml,
                        "Error loading EnemyScript");
                }
                else
                {
                    throw new YuyukoXmlException(e, null, "Source XML is null");
                }
            }
        }

        public override EntityFactory GetFactory()
        {
            return new EnemyFactory(this);
        }

        public void SetHealth(IGenerator health)
        {
            this._health = health;
        }
    }

    public class CollisionScript : ParameterisedScriptElement
    {
        private string _type;
        public string Type { get { return _type; } set { _type = value; } }
        public CollisionScript() { }

        public static CollisionScript Load(XmlNode source)
        {
            try
            {
                CollisionScript collision = new CollisionScript();
                // A missing collide element gives a script with no type, so no collision shape.
                if (source == null)
                    return collision;
                collision.LoadParameterisedScriptElement(source);
                XmlAttribute typeAttribute = source.Attributes["type"];
                if (typeAttribute != null)
                {
                    // Lowercased so that GetCollidable's comparison with "sphere" ignores the case
                    // used in the XML.
                    collision._type = typeAttribute.Value.ToLower();
                }
                return collision;
            }
            catch (Exception e)
            {
                if (source != null)
                {
                    throw new YuyukoXmlException(e, source.OuterXml,
                        "Error loading CollisionScript");
                }
                else
                {
                    throw new YuyukoXmlException(e, null, "Source XML is null");
                }
            }
        }

        /// <summary>
        /// Builds a sphere from the radius parameter and the given position; any other type, or no
        /// type, gives null. A sphere with no radius parameter throws YuyukoException from
        /// GetParameter.
        /// </summary>
        public Collidable GetCollidable(IPositionable position)
        {
            if (_type == "sphere")
            {
                return new CollidableSphere(GetNumberParam("radius"),
                    position);
            }
            return null;
        }
    }
}
