/*
 * Fetches a plugin of type T from an NXG application, naming it as "FullName, AssemblySimpleName"
 * of T and casting the result to T.
 */
using NationalInstruments.NIProduct.Integration.Interfaces;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG
{
    internal static class LVNXGApplicationExtensions
    {
        public static T GetPlugin<T>(this ILVNXGApplication application)
        {
            string pluginAssembly = $"{typeof(T).FullName}, {typeof(T).Assembly.GetName().Name}";
            return (T)application.GetPlugin(pluginAssembly);
        }
    }
}
