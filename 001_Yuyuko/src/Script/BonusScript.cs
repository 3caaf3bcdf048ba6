/*
 * Loads a bonus entity script from XML and produces a BonusFactory for it.
 */
using System;
using System.Xml;

namespace Yuyuko.Script
{
    public class BonusScript : EntityScript
    {
        public static BonusScript Load(XmlNode source)
        {
            // Any load failure is rethrown as a YuyukoXmlException that carries the source XML, or
            // a null-source message when there is no source.
            try
            {
                BonusScript script = new BonusScript();
                script.LoadEntityScript(source);
                return script;
            }
            catch (Exception e)
            {
                if (source != null)
                    throw new YuyukoXmlException(e, source.OuterXml, "Error loading BonusScript");
                else
                    throw new YuyukoXmlException(e, null, "Source XML is null");
            }
        }       

        public override EntityFactory GetFactory()
        {
            return new BonusFactory(this);
        }
    }
}
