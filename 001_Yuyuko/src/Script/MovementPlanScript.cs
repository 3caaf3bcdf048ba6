/*
 * Reads a movement plan description from an XML element: optional type and name attributes, its
 * parameters, and each child vector element in document order. Instances come only from Load.
 * GetMovementPlanFactory hands the parsed script to a factory that builds plans from it.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Yuyuko.Script
{
    public class MovementPlanScript : ParameterisedScriptElement
    {
        private string _type;
        private string _name;
        private List<VectorScript> _vectors;

        public string Type
        {
            get { return _type; }
        }

        public string Name
        {
            get { return _name; }
        }

        public List<VectorScript> Vectors
        {
            get { return _vectors; }
        }

        protected MovementPlanScript()
        {
            _vectors = new List<VectorScript>();
        }

        public static MovementPlanScript Load(XmlNode source)
        {
            try
            {
                MovementPlanScript result = new MovementPlanScript();
                result.LoadParameterisedScriptElement(source);
                // A missing attribute leaves Type or Name null.
                XmlAttribute type = source.Attributes["type"];
                if (type != null)
                {
                    result._type = type.Value;
                }
                XmlAttribute name = source.Attributes["name"];
                if (name != null)
                {
                    result._name = name.Value;
                }
                // Only direct vector children are read; deeper ones are ignored.
                foreach (XmlNode node in source.SelectNodes("./vector"))
                {
                    result._vectors.Add(VectorScript.Load(node));
                }
                return result;
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a YuyukoXmlException carrying the inner exception
                // and, when there is a source, its XML text.
                if (source != null)
                {
                    throw new YuyukoXmlException(ex, source.OuterXml,
                        "Error loading MovementPlanScript");
                }
                else
                {
                    throw new YuyukoXmlException(ex, null, "Source XML is null");
                }
            }
        }

        public MovementPlanFactory GetMovementPlanFactory()
        {
            return new MovementPlanFactory(this);
        }
    }
}
