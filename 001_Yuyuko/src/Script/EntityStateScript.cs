/*
 * Describes one named state of an entity, loaded from XML as a "name" property, a sprite from the
 * first "sprite" child, and one ActionScript per "behaviour" child in document order. The
 * constructor creates the behaviour list empty, so Load only appends to it.
 */
using System.Collections.Generic;
using System.Xml;

namespace Yuyuko.Script
{
    public class EntityStateScript : ScriptElement
    {
        private SpriteScript _sprite;
        private List<ActionScript> _behaviours;
        private string _name;
        public SpriteScript Sprite
        {
            get { return _sprite; }
        }

        public List<ActionScript> Behaviours
        {
            get { return _behaviours; }
        }

        public string Name
        {
            get { return _name; }
        }

        public EntityStateScript()
        {
            _behaviours = new List<ActionScript>();
        }

        public static EntityStateScript Load(XmlNode source)
        {
            // Load has no try/catch, so errors from the calls below reach the caller without being
            // wrapped.
            EntityStateScript script = new EntityStateScript();
            script.LoadScriptElement(source);
            script._name = script.Properties["name"];
            XmlNode spriteNode = source.SelectSingleNode("./sprite");
            // When the element has no sprite child, SpriteScript.Load receives null.
            script._sprite = SpriteScript.Load(spriteNode);
            XmlNodeList behaviourNodes = source.SelectNodes("./behaviour");
            foreach (XmlNode node in behaviourNodes)
            {
                ActionScript behaviour = ActionScript.Load(node);
                script._behaviours.Add(behaviour);
            }
            return script;
        }
    }
}
