using System;
using System.Linq;

namespace Brarovo.Framework.Plugin
{
    public class PluginManager
    {
        public static readonly PluginManager Instance = new PluginManager();

        /// <summary>
        /// Whether an assembly loaded in the program holds the plugin's type.
        /// </summary>
        public bool IsPluginLoaded(string pluginTypeName)
        {
            return AppDomain.CurrentDomain.GetAssemblies().Any(assembly => assembly.GetType(pluginTypeName) != null);
        }
    }
}
