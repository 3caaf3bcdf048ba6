/*
 * Builds a stage description from an XML node. The element's parameters are loaded first.
 * Top-level event children are then numbered from 1 in document order. Each label that has events
 * becomes a named list whose numbers continue after the top-level events. LabelOrder maps each
 * label's reserved starting number to its name, so iterating it visits labels in document order.
 */
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;

using SdlDotNet.Graphics;

namespace Yuyuko.Script
{
	public class StageScript : ParameterisedScriptElement
	{
		protected List<StageEventScript> _events;
		protected Dictionary<string, List<StageEventScript>> _labels;
		protected SortedList<int, string> _labelOrder;
		
		public string _type;
		
		public StageScript()
		{
			_events = new List<StageEventScript>();
			_labels = new Dictionary<string, List<StageEventScript>>();
			_labelOrder = new SortedList<int, string>();
		}

		public string Tag
		{
			// Null when no tag parameter is present.
			get { return GetStringParam("tag", null); }
		}
		
		public string Name
		{
			get 
			{
				// A stage without a name property throws here on first access, not during loading.
				if (!Properties.ContainsKey("name"))
					throw new Exception("Stage script must have name!");
				return Properties["name"]; 
			}
		}
		
		public string Type
		{
			get { return _type; }
			set { _type = value; }
		}

        public List<StageEventScript> Events
        {
			get { return _events; }
		}
		
		public Dictionary<string, List<StageEventScript>> Labels
		{
			get { return _labels; }
		}
		
		public SortedList<int, string> LabelOrder
		{
			get { return _labelOrder; }
		}
		
		public static StageScript Load(XmlNode source)
		{
			StageScript script = new StageScript();
			script.LoadParameterisedScriptElement(source);

			int index = 0;

            foreach (XmlNode node in source.SelectNodes(@"./event"))
			{
				index++;
				script._events.Add(StageEventScript.Load(node, index));
			}

			foreach (XmlNode labelNode in source.SelectNodes(@"./label"))
			{
				string label = labelNode.Attributes["name"].Value;
				XmlNodeList eventNodes = labelNode.SelectNodes(@"./event");

				if (eventNodes.Count > 0)
				{
					List<StageEventScript> labelEvents = new List<StageEventScript>();
					// The post-increment gives the label the current index and skips one number.
					// For example, after three top-level events, the first label starts at 3 and
					// its events get 5 and 6. The next label starts at 6 and its events begin at
					// 8.
					int labelEventStart = index++;

					foreach (XmlNode node in eventNodes)
					{
						index++;
						labelEvents.Add(StageEventScript.Load(node, index));
					}

					// Normalise the event indexes to be sure they're in the right order.
					labelEvents.Sort(delegate(StageEventScript a, StageEventScript b) { return (a.Index - b.Index); } );
					
					// A label name that appears twice makes Dictionary.Add throw.
					script.Labels.Add(label, labelEvents);
					script.LabelOrder.Add(labelEventStart, label);
				}
			}
			
			script._type = script.Properties["type"];	
			return script;
		}

		public StageFactory GetStageFactory()
		{
			return new StageFactory(this);
		}
	}
}
