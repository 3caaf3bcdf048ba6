using System;
using System.Reflection;

namespace Yuyuko
{
    public class PluginLoader
    {
        /// <summary>
        /// Loads by assembly name and checks the type before creating it. An unknown class name
        /// gives a null type, which IsAssignableFrom rejects.
        /// </summary>
        public static object LoadPlugin(string assemblyName, string className, Type pluginType)
        {
            Assembly assembly = Assembly.Load(assemblyName);
            Type type = assembly.GetType(className);
            if (!pluginType.IsAssignableFrom(type))
                throw new Exception( string.Format( "Type {0} is not derived from {1}!", className, pluginType.Name ) );
            // Creation ignores case here, while GetType above matched case-sensitively.
            return assembly.CreateInstance(className, true);
        }
    }
}
