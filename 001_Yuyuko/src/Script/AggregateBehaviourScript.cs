/*
 * Groups several action scripts, loaded in order from a list of XML nodes, into one script whose
 * action factory is built from the whole group. Any failure while loading is rethrown as a
 * YuyukoXmlException carrying the source XML.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Yuyuko.Script
{
    class AggregateBehaviourScript : ActionScript
    {
        private List<ActionScript> _behaviours;
        public List<ActionScript> Behaviours
        {
            get { return _behaviours; }
        }

        /// <summary>
        /// Protected, so instances come from Load or from subclasses.
        /// </summary>
        protected AggregateBehaviourScript()
        {
            _behaviours = new List<ActionScript>();
        }

        public static AggregateBehaviourScript Load(List<XmlNode> source)
        {
            try
            {
                AggregateBehaviourScript result = new AggregateBehaviourScript();
                foreach (XmlNode node in source)
                {
                    result._behaviours.Add(ActionScript.Load(node));
                }
                return result;
            }
            catch (Exception ex)
            {
                // A null list makes the foreach above throw before any node loads, and that case
                // lands here with no XML to report.
                if (source != null)
                {
                    // Starts null, and appending to null in C# yields just the appended text, so
                    // this ends up as the nodes' OuterXml joined with no separator.
                    string sourceXml = null;
                    foreach (XmlNode node in source)
                        sourceXml += node.OuterXml;

                    throw new YuyukoXmlException(ex, sourceXml, "Error loading AggregateBehaviourScript");
                }
                else
                    throw new YuyukoXmlException(ex, null, "Source XML is null");
            }
        }

        public override ActionFactory GetActionFactory()
        {
            return new ActionFactory(this);
        }
    }
}
