/*
 * Parses XML script nodes into ScriptElement objects. The static Load picks the script subclass
 * from the element name. Subclasses call LoadScriptElement, which copies every attribute into a
 * case-insensitive property table and wraps the node's text as a SimpleGenerator value. A node
 * list is narrowed to the elements that share the first element's name, then turned into an
 * aggregate behaviour or action script or handed to the single-node Load. A failure while loading
 * is rethrown as YuyukoXmlException with the offending XML where the node exists.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Yuyuko.Script
{
    public class ScriptElement
    {
        /// <summary>
        /// Keyed case-insensitively, so the attributes "Speed" and "speed" map to the same key.
        /// </summary>
        private Dictionary<string, string> _properties;
        private IGenerator _value;

        public Dictionary<string, string> Properties
        {
            get { return _properties; }
        }

        /// <summary>
        /// Replaces an existing value, matched ignoring case, or adds a new one, so unlike
        /// LoadScriptElement it never throws on a repeated key.
        /// </summary>
        public void SetProperty(string key, string value)
        {
            if (_properties.ContainsKey(key))
            {
                _properties[key] = value;
            }
            else
            {
                _properties.Add(key, value);
            }
        }

        public virtual IGenerator Value
        {
            get { return _value; }
            set { _value = value; }
        }

        protected ScriptElement()
        {
            _properties = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
        }

        protected void LoadScriptElement(XmlNode source)
        {
            try
            {
                // Dictionary.Add throws on a repeated key, so two attributes that differ only in
                // case, or a second call on the same element, end in YuyukoXmlException.
                foreach (XmlAttribute attr in source.Attributes)
                {
                    _properties.Add(attr.Name, attr.Value);
                }

                if (source.InnerXml != null)
                {
                    // InnerText joins the text of all descendants, so a node with child elements
                    // gets their text concatenated as its value.
                    _value = new SimpleGenerator(source.InnerText);
                }
            }
            catch (Exception ex)
            {
                if (source != null)
                {
                    throw new YuyukoXmlException(ex, source.OuterXml, "Error loading ScriptElement");
                }
                else
                {
                    throw new YuyukoXmlException(ex, null, "Source XML is null");
                }
            }
        }

        public static ScriptElement Load(XmlNode source)
        {
            try
            {
                // The switch matches names exactly, with case, unlike the property keys; any
                // unlisted name becomes a GeneratorBase value.
                switch (source.Name)
                {
                    // Both names load as ActionScript.
                    case "behaviour":
                    case "action":
                        return ActionScript.Load(source);

                    case "check":
                        return CheckScript.Load(source);

                    case "movement":
                        return MovementPlanScript.Load(source);

                    case "vector":
                        return VectorScript.Load(source);

                    case "sprite":
                        return SpriteScript.Load(source);

                    case "target":
                        return TargetScript.Load(source);

                    case "parameter":
                        // This exception is also caught below and wrapped again, together with the
                        // node's XML.
                        throw new YuyukoXmlException("Parameters cannot have parameters");

                    default:
                        return new GeneratorBase(GeneratorBase.Load(source));
                }
            }
            catch (Exception ex)
            {
                if (source != null)
                {
                    throw new YuyukoXmlException(ex, source.OuterXml, "Error resolving Script Element");
                }
                else
                {
                    throw new YuyukoXmlException(ex, null, "Source XML is null");
                }
            }
        }

        public static ScriptElement Load(XmlNodeList source)
        {
            List<XmlNode> nodes = new List<XmlNode>();
            string targetType = null;

            // Only element nodes count. Example: [action, action, check] keeps the two actions and
            // drops the check; text and comment nodes are skipped.
            foreach (XmlNode node in source)
            {
                if (node.Name != null && node.NodeType == XmlNodeType.Element)
                {
                    if (targetType == null)
                        targetType = node.Name;
                    else if (targetType != node.Name)
                        continue;

                    nodes.Add(node);
                }
            }

            // A list with no elements leaves targetType null and falls to default. An empty list
            // then passes null, since XmlNodeList returns null for a missing index, and the
            // single-node Load reports "Source XML is null".
            switch (targetType)
            {
                case "behaviour":
                    return AggregateBehaviourScript.Load(nodes);

                case "action":
                    return AggregateActionScript.Load(nodes);

                case "parameter":
                    throw new YuyukoXmlException("Parameters cannot have parameters");

                default:
                    // The single-node path uses the first element, or the first node when there is
                    // none (a plain value).
                    return Load(nodes.Count > 0 ? nodes[0] : source[0]);
            }
        }

        /// <summary>
        /// Wraps a literal string as the value, with no properties; the object initializer can set
        /// the private field because it runs inside this class.
        /// </summary>
        public static ScriptElement Load(string value)
        {
            return new ScriptElement() { _value = new SimpleGenerator(value) };
        }
    }
}
