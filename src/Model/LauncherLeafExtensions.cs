using System.Collections.Generic;
using System.Linq;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model
{
    /// <summary>
    /// Contains functionality for ILauncherLeaf implementations.
    /// </summary>
    internal static partial class LauncherLeafExtensions
    {
        /// <summary>
        /// Determines if this leaf references a project.
        /// </summary>
        /// <param name="leaf">The ILauncherLeaf as this.</param>
        /// <returns>True if it references a project, otherwise false.</returns>
        public static bool ReferencesProject(this ILauncherLeaf leaf)
        {
            Verifier.VerifyArgumentIsNotNull(leaf, nameof(leaf));
            // Decided only by the extension of the destination path. Whether the project exists is
            // not checked here.
            return leaf.DestinationRelativePath.HasExtensionMatching(Plugin.ProjectExtension);
        }

        /// <summary>
        /// Resolves this leaf with the distribution.
        /// </summary>
        /// <param name="leaf">The ILauncherLeaf as this.</param>
        /// <param name="distribution">The distribution.</param>
        /// <param name="mapper">The mapper.</param>
        /// <returns>An empty or resolved enumeration of IDistributionItem.</returns>
        public static IEnumerable<IDistributionItem> Resolve(this ILauncherLeaf leaf, IDistribution distribution, ITargetRootDirectoryMapper mapper)
        {
            Verifier.VerifyArgumentIsNotNull(leaf, nameof(leaf));
            Verifier.VerifyArgumentIsNotNull(distribution, nameof(distribution));
            Verifier.VerifyArgumentIsNotNull(mapper, nameof(mapper));

            // Add-ons launch pad content will be dependent upon content from the Addons target root.
            var addOnsDestinationOwners = distribution.GetFirstAddonsTargetRootDirectoryWithFiles(mapper).Item2;

            // Without any Addons content the result is empty, so the leaf is reported as missing.
            if (addOnsDestinationOwners == null)
            {
                return Enumerable.Empty<IDistributionItem>();
            }

            return leaf.Resolve(addOnsDestinationOwners);
        }

        /// <summary>
        /// Resolves this leaf with the items it may reference: those whose destination is the leaf's path, else those
        /// whose file name is the leaf's, for a project that moved since it was published.
        /// </summary>
        /// <param name="leaf">The ILauncherLeaf as this.</param>
        /// <param name="distributionItems">The items to resolve the leaf with.</param>
        /// <returns>An empty or resolved enumeration of IDistributionItem; more than one item is ambiguous.</returns>
        public static IEnumerable<IDistributionItem> Resolve(this ILauncherLeaf leaf, IEnumerable<IDistributionItem> distributionItems)
        {
            Verifier.VerifyArgumentIsNotNull(leaf, nameof(leaf));
            Verifier.VerifyArgumentIsNotNull(distributionItems, nameof(distributionItems));

            // Matching by path comes first. File names are tried only when no item matches by
            // path.
            var itemsMatchingByPath = distributionItems.Where(leaf.ItemMatchesByPath).ToList();
            // Example: leaf "Ex\P1\a" with item "Ex\New\a" resolves by name. Two items named "a"
            // resolve to both, which is ambiguous. ToList avoids re-running the search on each
            // enumeration.
            return itemsMatchingByPath.Any() ? itemsMatchingByPath : distributionItems.Where(leaf.ItemMatchesByName).ToList();
        }

        private static bool ItemMatchesByPath(this ILauncherLeaf leaf, IDistributionItem distributionItem)
        {
            return distributionItem.DestinationRelativePath.PathEquals(leaf.DestinationRelativePath);
        }

        private static bool ItemMatchesByName(this ILauncherLeaf leaf, IDistributionItem distributionItem)
        {
            return NiLongPath.GetFileName(distributionItem.DestinationRelativePath).PathEquals(NiLongPath.GetFileName(leaf.DestinationRelativePath));
        }
    }
}
