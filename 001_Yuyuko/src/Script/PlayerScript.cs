using System;
using System.Xml;
using Yuyuko.Behaviours;

namespace Yuyuko.Script
{
    public class PlayerScript : EntityScript
    {
        private string _type;

        public string Type
        {
            get
            {
                return _type;
            }
        }
        /// <summary>
        /// Any failure, including a null source, is rethrown as YuyukoXmlException.
        /// </summary>
        public static PlayerScript Load(XmlNode source)
        {
            try
            {
                PlayerScript factory = new PlayerScript();
                factory.LoadEntityScript(source);

                // Type comes from the "type" property. A null type selects the standard player.
                factory._type = factory.Properties.ContainsKey("type") ? factory.Properties["type"] : null;
                return factory;
            }
            catch (Exception ex)
            {
                if (source != null)
                {
                    throw new YuyukoXmlException(ex, source.OuterXml, "Error loading PlayerScript");
                }
                else
                {
                    throw new YuyukoXmlException(ex, null, "Source XML is null");
                }
            }
        }

        public override EntityFactory GetFactory()
        {
            return new PlayerFactory(this);
        }
    }
}
