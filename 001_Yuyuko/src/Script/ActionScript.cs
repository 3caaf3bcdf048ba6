/*
 * Reads one action description from an XML node. The node goes to the parameterised base loader,
 * then the optional type attribute is read. Any failure is rethrown as a YuyukoXmlException that
 * carries the node's XML. GetActionFactory hands the loaded script to a new ActionFactory.
 */
using System;
using System.Xml;

namespace Yuyuko.Script
{
    /// <summary>
    /// Script element describing one action; Type picks which action the factory builds.
    /// </summary>
    public class ActionScript : ParameterisedScriptElement
    {
        private string _type;
        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }
        public ActionScript() { }

        public static ActionScript Load(XmlNode source)
        {
            try
            {
                ActionScript script = new ActionScript();
                script.LoadParameterisedScriptElement(source);
                // The type attribute is optional; without it Type stays null.
                XmlAttribute type = source.Attributes["type"];
                if (type != null)
                    script._type = type.Value;
                return script;
            }
            catch (Exception e)
            {
                // A null source always fails inside the try, so the exception is reported here
                // without any XML text.
                if (source != null)
                    throw new YuyukoXmlException(e, source.OuterXml, "Error loading ActionScript");
                else
                    throw new YuyukoXmlException(e, null, "Source XML is null");
            }
        }

        /// <summary>
        /// Each call builds a new factory bound to this script.
        /// </summary>
        public virtual ActionFactory GetActionFactory()
        {
            return new ActionFactory(this);
        }
    }
}
