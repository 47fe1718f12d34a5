/*
 * Builds one add-ons target root directory for each installed LabVIEW NXG version reported by the
 * registry lookup. Installations without an NIPath value are skipped, so the list can be empty.
 */
using System.Collections.Generic;
using NationalInstruments.PackageBuilder.Engine;


namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG
{
    internal static class TargetRootDirectoryFactory
    {
        public static IReadOnlyList<TargetRootDirectory> Create(IRegistryLookup registryLookup)
        {
            var targetDirectories = new List<TargetRootDirectory>();

            foreach (var installation in registryLookup.InstalledNXGVersions)
            {
                // Some versions don't have the NIPath key defined (2019 version for example).
                if (string.IsNullOrEmpty(installation.NIPath))
                {
                    continue;
                }

                targetDirectories.Add(AddonsTargetRootDirectory.Create(installation));
            }

            return targetDirectories;
        }
    }
}
