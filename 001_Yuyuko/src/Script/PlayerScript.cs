/*
 * Reads a player script from XML and keeps the "type" property, which PlayerFactory uses to decide
 * what kind of player to build; a missing property leaves the type null, which means a standard
 * player.
 */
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
        public static PlayerScript Load(XmlNode source)
        {
            try
            {
                PlayerScript script = new PlayerScript();
                script.LoadEntityScript(source);

                script._type = script.Properties.ContainsKey("type") ? script.Properties["type"] : null;
                return script;
            }
            catch (Exception ex)
            {
                // Any load error is rethrown wrapped with the source XML, or with a null-source
                // message when no node was given.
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
