/*
 * Abstract hook that builds an IGenerator directly from a raw XML node.
 */
using System.Xml;

namespace Yuyuko
{
    public abstract class PluginGeneratorResolver
    {
        public abstract Yuyuko.Script.IGenerator ResolveGenerator(XmlNode source);
    }
}
