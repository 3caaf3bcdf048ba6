/*
 * Loads a vector definition from XML parameters and turns it into a Vector on demand. GetVector
 * prefers polar form when both length and angle are present, falls back to cartesian x and y, and
 * otherwise returns Vector.Empty. EmptyVectorScript overrides GetVector to return Vector.Empty
 * unconditionally.
 */
using System;
using System.Xml;

namespace Yuyuko.Script
{
    public class VectorScript: ParameterisedScriptElement
    {
        public VectorScript()
        {
        }

        public static VectorScript Load(XmlNode source)
        {
            try
            {
                VectorScript script = new VectorScript();
                script.LoadParameterisedScriptElement(source);
                return script;
            }
            catch (Exception e)
            {
                if (source != null)
                    throw new YuyukoXmlException(e, source.OuterXml, "Error loading VectorScript");
                else
                    throw new YuyukoXmlException(e, null, "Source XML is null");
            }
        }

        public virtual Vector GetVector()
        {
            Vector vector = Vector.Empty;
            // Polar form wins when parameters are mixed; for example, with length, angle, x and y
            // all set, only length and angle are used, while length with only x yields
            // Vector.Empty.
            if (HasParameter("length") && HasParameter("angle"))
            {
                float length = GetNumberParam("length");
                float angle = GetNumberParam("angle");

                vector = Vector.CreatePolar(length, angle);
            }
            else if (HasParameter("x") && HasParameter("y"))
            {
                float x = GetNumberParam("x");
                float y = GetNumberParam("y");

                vector = Vector.CreateCartesian(x, y);
            }
            return vector;
        }

        /// <summary>
        /// Each access creates a new EmptyVectorScript.
        /// </summary>
        public static VectorScript Empty
        {
            get { return new EmptyVectorScript(); }
        }
    }

    public class EmptyVectorScript: VectorScript
    {
        private static EmptyVectorScript _empty;

        static EmptyVectorScript()
        {
            _empty = new EmptyVectorScript();
        }

        public override Vector GetVector()
        {
            return Vector.Empty;
        }
    }
}
