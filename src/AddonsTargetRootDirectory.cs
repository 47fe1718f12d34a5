/*
 * Builds the deployment root that points at the Addons folder of one NXG installation, from an
 * installation info record. Create requires NIPath and takes the physical Addons path from
 * InstallPath when one is set. Without one, it uses a default folder built from the product
 * version. The base class receives a logical name carrying the full version, the NI-side Addons
 * path, the physical path (also used as the tooltip hint) and a suggested path ending in the
 * plugin's version-folder placeholder.
 */
using NationalInstruments.PackageBuilder.Engine;
using System;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG
{
    internal class AddonsTargetRootDirectory : TargetRootDirectory, IAddonsTargetRootDirectory
    {
        public static readonly string AddonsDirectoryName = "Addons";

        public Version ProductVersion { get; }

        private AddonsTargetRootDirectory(
            string logicalName,
            string niPathName,
            string physicalPath,
            string tooltipHintPath,
            string suggestedPath,
            Version productVersion)
            : base(
                logicalName,
                niPathName,
                physicalPath,
                tooltipHintPath,
                suggestedPath)
        {
            ProductVersion = productVersion;
        }

        /// <summary>
        /// Throws ArgumentException when NIPath is null or empty, but an empty InstallPath is
        /// accepted. The logical name uses the full version string, so version 5.0.0 gives
        /// "[LabVIEW NXG 5.0.0 Addons]".
        /// </summary>
        public static AddonsTargetRootDirectory Create(LabVIEWNXGInstallationInfo nxgInstallationInfo)
        {
            if (string.IsNullOrEmpty(nxgInstallationInfo.NIPath))
            {
                throw new ArgumentException("NIPath is null or empty", nameof(nxgInstallationInfo));
            }

            // A null or empty InstallPath falls back to the default location; otherwise the Addons
            // folder under InstallPath is used.
            string addonsPath = string.IsNullOrEmpty(nxgInstallationInfo.InstallPath)
                ? GetTypicalAddonsPathForNXGVersion(nxgInstallationInfo.ProductVersion)
                : NiLongPath.Combine(nxgInstallationInfo.InstallPath, AddonsDirectoryName);

            return new AddonsTargetRootDirectory(
                $"[LabVIEW NXG {nxgInstallationInfo.ProductVersion} Addons]",
                NiLongPath.Combine(nxgInstallationInfo.NIPath, AddonsDirectoryName),
                addonsPath,
                addonsPath,
                NiLongPath.Combine(LocalizedStrings.AddonsSuggestedPath, Plugin.VersionFolderPlaceholder),
                nxgInstallationInfo.ProductVersion);
        }

        private static string GetTypicalAddonsPathForNXGVersion(Version version)
        {
            return NiLongPath.Combine(
                "C:\\",
                "Program Files",
                "National Instruments",
                $"LabVIEW NXG {version.ToString(2)}",
                AddonsDirectoryName);
        }
    }
}
