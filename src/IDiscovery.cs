/*
 * Defines a discovery pass bracketed by pre and post hooks, each of which can be cancelled.
 */
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;
using System.Threading;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG
{
    internal interface IDiscovery
    {
        void PreDiscovery(CancellationToken token);

        void PostDiscovery(CancellationToken token);

        /// <summary>
        /// Creates items through the given creator and hands back the project's own item through
        /// the out parameter.
        /// </summary>
        void DiscoverDependencies(string path, ISourceItemCreator sourceItemCreator, CancellationToken token, out ISourceItem projectSourceItem);
    }
}
