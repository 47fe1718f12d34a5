/*
 * Supplies the launcher content of one installed LabVIEW NXG version, converted to the plugin's
 * ILauncherContent model. The Factory delegate creates a provider for a given product version.
 */
using System;
using NationalInstruments.NIProduct.Integration.Interfaces;
using NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Design
{
    internal class LauncherContentProvider : ILauncherContentProvider
    {
        private readonly Lazy<ILVNXGApplication> _application;

        public LauncherContentProvider(ILabVIEWNXGApplication application, Version productVersion)
        {
            // The lazy application reference for the version is looked up once, here. An unknown
            // version fails construction with ArgumentOutOfRangeException.
            if (!application.VersionedAppReferences.TryGetValue(productVersion, out _application))
            {
                throw new ArgumentOutOfRangeException(nameof(productVersion), string.Format("productVersion {0} not available on LabVIEW NXG Application", productVersion));
            }
        }

        /// <summary>
        /// Reading Value creates the lazy application. When there is no launcher plugin, the
        /// null-conditional passes null to the converter, and a null conversion result is replaced
        /// by an empty LauncherRoot.
        /// </summary>
        public ILauncherContent FetchNxgLauncherContent()
        {
            return LVNXGLauncherContentToILauncherContentConverter.Convert(
                _application.Value.GetPlugin<ILVNXGLauncher>()
                ?.GetLauncherContent(ILVNXGLauncherContentKinds.All)) ?? new LauncherRoot();
        }

        public delegate ILauncherContentProvider Factory(Version productVersion);
    }
}
