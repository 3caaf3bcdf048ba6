/*
 * Generator that reads the health of whatever entity its target resolves to at the moment it is
 * queried, giving 0 when that entity is not a ScriptableEnemy. The XML constructor builds the
 * target from the node's inner text against the context root.
 */
using System.Xml;

namespace Yuyuko.Script
{
    public class HealthGenerator: IGenerator
    {
        private ITarget _target;

        public HealthGenerator(XmlNode source)
            : this(TargetResolver.ResolveTarget(ScriptElement.Load(source.InnerText), GameContext.Current.Root))
        {
        }

        public HealthGenerator(ITarget target)
        {
            _target = target;
        }

        public float GetNumber()
        {
            Entity target = _target.GetTarget();
            if (target is ScriptableEnemy)
                return (target as ScriptableEnemy).Health;
            return 0.0f;
        }

        public string GetString()
        {
            return GetNumber().ToString();
        }

        public bool GetBool()
        {
            // Any nonzero health, including a negative one, reads as true.
            return (GetNumber() != 0);
        }
    }
}
