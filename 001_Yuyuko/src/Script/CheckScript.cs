/*
 * Loads a check definition from XML: the base loader reads its parameters and properties, and the
 * type comes from the "type" property. Any failure is rethrown as a YuyukoXmlException carrying
 * the source XML, or a null-source message. GetCheckFactory wraps the script in a new
 * CheckFactory.
 */
using System;
using System.Xml;

namespace Yuyuko.Script
{
    public class CheckScript : ParameterisedScriptElement
    {
        private string _type;
        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }
        public static CheckScript Load(XmlNode source)
        {
            try
            {
                CheckScript script = new CheckScript();
                script.LoadParameterisedScriptElement(source);
                script._type = script.Properties["type"];
                return script;
            }
            catch (Exception e)
            {
                if (source != null)
                    throw new YuyukoXmlException(e, source.OuterXml, "Error loading CheckScript");
                else
                    throw new YuyukoXmlException(e, null, "Source XML is null");
            }
        }

        public CheckFactory GetCheckFactory()
        {
            return new CheckFactory(this);
        }
    }
}
