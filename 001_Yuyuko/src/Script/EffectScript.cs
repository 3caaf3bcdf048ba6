/*
 * Builds an effect description from an XML element. It loads the shared parameters and items, then
 * an optional type attribute, and rethrows any failure as YuyukoXmlException carrying the
 * element's XML.
 */
using System;
using System.Xml;

namespace Yuyuko.Script
{
    public class EffectScript : ParameterisedScriptElement
    {
        private string _type;
        public string Type { get { return _type; } set { _type = value; } }
        public string Name { get { return Properties["name"]; } }

        public EffectScript() { }

        public static EffectScript Load(XmlNode source)
        {
            try
            {
                EffectScript effect = new EffectScript();
                effect.LoadParameterisedScriptElement(source);
                XmlAttribute typeAttribute = source.Attributes["type"];
                if (typeAttribute != null)
                {
                    // Type is stored as written, with no case folding.
                    effect._type = typeAttribute.Value;
                }
                return effect;
            }
            catch (Exception e)
            {
                if (source != null)
                {
                    // Errors already wrapped by the parameter loader are wrapped again here. The
                    // outer message names the effect and the inner one names the step that failed.
                    throw new YuyukoXmlException(e, source.OuterXml,
                        "Error loading EffectScript");
                }
                else
                {
                    throw new YuyukoXmlException(e, null, "Source XML is null");
                }
            }
        }

        public EffectFactory GetFactory()
        {
            return new EffectFactory(this);
        }
    }
}
