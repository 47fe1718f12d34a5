namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG
{
    using Engine;
    using Engine.Models;
    using static Verifier;

    /// <summary>
    /// Class providing extension methods for working with <see cref="IDistributionItem"/> instances.
    /// </summary>
    internal static class NXGDistributionItemExtensions
    {
        /// <summary>
        /// Determines whether the specified item is a LabVIEW project.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>
        /// <c>true</c> the specified item is a LabVIEW project; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsProject(this IDistributionItem item)
        {
            VerifyArgumentIsNotNull(item, nameof(item));

            // Only the extension of the item's name is compared against ProjectExtension. The file
            // content is not inspected.
            return item.Name.HasExtensionMatching(Plugin.ProjectExtension);
        }

        /// <summary>
        /// Determines whether the specified item is under an <see cref="IAddonsTargetRootDirectory"/>.
        /// </summary>
        /// <param name="item">The item to check its ancestry.</param>
        /// <param name="mapper">The target root directory mapper.</param>
        /// <returns>
        ///   <see langword="true"/> if the specified item is under an <see cref="IAddonsTargetRootDirectory"/>;
        ///   otherwise, <see langword="false"/>.
        /// </returns>
        public static bool IsUnderAddonsTargetRootDirectory(this IDistributionItem item, ITargetRootDirectoryMapper mapper)
        {
            // The found root is discarded here. Callers that need it use the overload with the out
            // parameter.
            return item.IsUnderAddonsTargetRootDirectory(mapper, out _);
        }

        /// <summary>
        /// Determines whether the specified item is under an <see cref="IAddonsTargetRootDirectory" />.
        /// </summary>
        /// <param name="item">The item to check its ancestry.</param>
        /// <param name="mapper">The target root directory mapper.</param>
        /// <param name="addonsTargetRootDirectory">
        /// The <see cref="IAddonsTargetRootDirectory" /> identified if <paramref name="item" /> is a part of NXG.
        /// </param>
        /// <returns>
        ///   <see langword="true" /> if the specified item is under an <see cref="IAddonsTargetRootDirectory" />;
        ///   otherwise, <see langword="false" />.
        /// </returns>
        public static bool IsUnderAddonsTargetRootDirectory(this IDistributionItem item, ITargetRootDirectoryMapper mapper, out IAddonsTargetRootDirectory addonsTargetRootDirectory)
        {
            VerifyArgumentIsNotNull(item, nameof(item));
            VerifyArgumentIsNotNull(mapper, nameof(mapper));

            // The root is decided only by the destination path, not by where the item came from.
            var root = mapper.GetRootDirectoryOfLogicalName(item.DestinationRelativePath);
            // The out value is null whenever the root is missing or of another kind. The return
            // value is true exactly when it is non-null.
            addonsTargetRootDirectory = root as IAddonsTargetRootDirectory;
            return addonsTargetRootDirectory != null;
        }
    }
}
