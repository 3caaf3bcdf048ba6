/*
 * Loads a list of XML nodes as one action script that holds one loaded ActionScript per node, in
 * node order. It hands out an ActionFactory built over itself.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Yuyuko.Script
{
    public class AggregateActionScript : ActionScript
    {
        private List<ActionScript> _actions;
        public List<ActionScript> Actions {get { return this._actions; }}

        public AggregateActionScript ()
        {
            this._actions = new List<ActionScript>();
        }

        public static AggregateActionScript Load(List<XmlNode> source)
        {
            try
            {
                AggregateActionScript result = new AggregateActionScript();

                // A null list throws here when enumerated. The catch then reports it as null
                // source XML.
                foreach (XmlNode node in source)
                {
                    result._actions.Add(ActionScript.Load(node));
                }
                return result;
            }
            catch (Exception ex)
            {
                if (source != null)
                {
                    // The outer XML of every node is joined into one string for the error.
                    // Appending to a null string in C# starts from empty. An empty list leaves it
                    // null.
                    string sourceXml = null;
                    foreach (XmlNode node in source)
                    {
                        sourceXml += node.OuterXml;
                    }
                    throw new YuyukoXmlException(ex, sourceXml, "Error loading AggregateActionScript");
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
