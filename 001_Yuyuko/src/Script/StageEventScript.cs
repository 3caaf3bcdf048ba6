/*
 * Describes one stage event loaded from XML. It holds its parameters, one action per "action"
 * child and one condition per "condition" child, both in document order, plus an index supplied by
 * the caller. Loading must go through the index overload, because the single-argument Load throws.
 * Errors while loading are wrapped in a YuyukoXmlException that carries the source XML.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Yuyuko.Actions;

namespace Yuyuko.Script
{
    public class StageEventScript: ParameterisedScriptElement
    {
        private List<StageConditionScript> _conditions;
        private List<ActionScript> _actions;
        /// <summary>
        /// Position supplied by the caller at load time; this class never derives or changes it.
        /// </summary>
        private int _index;

        public StageEventScript(int index)
        {
            _conditions = new List<StageConditionScript>();
            _actions = new List<ActionScript>();
            _index = index;
        }

        public int Index
        {
            get { return _index; }
        }

        public string Tag
        {
            // Reads the "tag" parameter on every access, passing null as the fallback.
            get { return GetStringParam("tag", null); }
        }

        public List<StageConditionScript> Conditions
        {
            get { return _conditions; }
        }

        public List<ActionScript> Actions
        {
            get { return _actions; }
        }

        public static StageEventScript Load(XmlNode source)
        {
            // Throws on every call, so callers must supply the event's index through the
            // two-argument overload.
            throw new Exception("This method should never be called.");
        }

        public static StageEventScript Load(XmlNode source, int index)
        {
            try
            {
                StageEventScript script = new StageEventScript(index);
                script.LoadParameterisedScriptElement(source);

                XmlNodeList actions = source.SelectNodes("./action");
                foreach (XmlNode node in actions)
                    script._actions.Add(
                        ActionScript.Load(node));

                XmlNodeList conditions = source.SelectNodes("./condition");
                foreach (XmlNode node in conditions)
                    script._conditions.Add(
                        StageConditionScript.Load(node));
                
                return script;
            }catch(Exception e)
            {
                if (source != null)
                    throw new YuyukoXmlException(e, source.OuterXml, "Error loading StageEventScript");
                else
                    throw new YuyukoXmlException(e, null, "Source XML is null");
            }
        }

        /// <summary>
        /// Each call returns a new factory over this same script.
        /// </summary>
        public StageEventFactory GetStageEventFactory()
        {
            return new StageEventFactory(this);
        }
    }
}
