/*
 * Loads a target description from XML, taking its type from the element's "type" attribute with
 * surrounding whitespace trimmed, and wraps any failure in a YuyukoXmlException.
 */
using System;
using System.Xml;

namespace Yuyuko.Script
{
    public class TargetScript : ParameterisedScriptElement
    {
        private string _type;
        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public TargetScript() { }

        public static TargetScript Load(XmlNode source)
        {
            try
            {
                TargetScript script = new TargetScript();
                script.LoadParameterisedScriptElement(source);
                // Reads the attribute itself rather than a property, so an element without type
                // fails here and is reported through the catch.
                script._type = source.Attributes["type"].Value.Trim();
                return script;
            }
            catch (Exception e)
            {
                if (source != null)
                    throw new YuyukoXmlException(e, source.OuterXml, "Error loading TargetScript");
                else
                    throw new YuyukoXmlException(e, null, "Source XML is null");
            }
        }
    }
}
