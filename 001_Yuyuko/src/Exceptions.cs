/*
 * Exception types whose messages are built with string.Format from a format string and arguments.
 * There is a not-found variant, and an XML variant that can also carry the XML text involved.
 */
using System;

namespace Yuyuko
{
    public class YuyukoException : Exception
    {
        /// <summary>
        /// The message is a composite format string. Literal braces must be doubled, and a
        /// placeholder with no matching argument makes string.Format throw FormatException instead
        /// of this exception.
        /// </summary>
        public YuyukoException(string message, params object[] parameters) : base(string.Format(message, parameters))
        {
        }

        public YuyukoException(Exception innerException, string message, params object[] parameters)
            : base(string.Format(message, parameters), innerException)
        {            
        }
    }

    public class YuyukoNotFoundException : YuyukoException
    {
        public YuyukoNotFoundException(string message, params object[] parameters)
            : base(message, parameters)
        {
        }

        public YuyukoNotFoundException(Exception innerException, string message, params object[] parameters)
            : base(innerException, message, parameters)
        {
        }
    }

    public class YuyukoXmlException : YuyukoException
    {
        string _xml;

        /// <summary>
        /// Holds the XML text tied to the error. It can also be set after construction.
        /// </summary>
        public string Xml
        {
            get { return _xml; }
            set { _xml = value; }
        }

        public YuyukoXmlException(Exception innerException, string xml, string message, params object[] parameters)
            : base(innerException, message, parameters)
        {
            _xml = xml;
        }

        public YuyukoXmlException(string xml, string message, params object[] parameters)
            : base(message, parameters)
        {
            _xml = xml;
        }

        /// <summary>
        /// Leaves Xml null.
        /// </summary>
        public YuyukoXmlException(string message, params object[] parameters)
            : base(message, parameters)
        {
        }
    }
}
