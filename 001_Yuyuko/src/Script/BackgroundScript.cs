using System;
using System.Xml;

namespace Yuyuko.Script
{
    /// <summary>This class contains all information loaded from a script file for background elements.</summary>
    public class BackgroundScript : ParameterisedScriptElement
    {
        /// <value>Gets or sets the type of the background.</value>
        public string Type
        {
            // Returns null when unset, whereas Name throws if "name" is missing.
            get { return (this.Properties.ContainsKey("type"))? this.Properties["type"] : null; }
            set { this.SetProperty("type", value); }
        }
        /// <value>Gets or sets the instance name of the background</value>
        public string Name
        {
            get { return this.Properties["name"]; }
            set { this.SetProperty("name", value); }
        }


        /// <summary>
        /// Initialises an empty background script object.
        /// </summary>
        public BackgroundScript()
        { }

        /// <summary>
        /// Initialises a background script object from the provided XmlNode.
        /// </summary>
        /// <param name="source">The node to extract the data from</param>
        /// <returns>The loaded BackgroundScript</returns>
        public static BackgroundScript Load(XmlNode source)
        {
            try
            {
                BackgroundScript result = new BackgroundScript();
                // Background data is kept only as generic parameters and properties.
                result.LoadParameterisedScriptElement(source);
                return result;
            }
            catch(Exception ex)
            {
                if (source != null)
                    throw new YuyukoXmlException(ex, source.OuterXml, "Error loading BackgroundScript");
                else
                    throw new YuyukoXmlException(ex, null, "Source XML is null");
            }
        }

        /// <summary>
        /// Generates a BackgroundFactory based on the loaded information.
        /// </summary>
        /// <returns>A BackgroundFactory for a background this script represents.</returns>
        public BackgroundFactory GetFactory()
        {
            return new BackgroundFactory(this);
        }
    }
}
