/*
 * Performs the LabVIEW NXG-specific build steps for a distribution group around the generic file
 * copy. BuildPreCopy sets staging path overrides that replace version placeholder folders in
 * add-on paths with each package's version. BuildPostCopy works on the stage directory. For each
 * project item it copies the project's hidden cache and captured-data directories next to the
 * staged project. It then generates content definition files for launcher subpages, using the
 * installed NXG application of the matching version. Every file the plugin creates is registered
 * through AddPluginAddedFile, and cancellation is checked between items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using NationalInstruments.NIProduct.Integration.Interfaces;
using NationalInstruments.PackageBuilder.Editor.ViewModels;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;
using NationalInstruments.PackageBuilder.ErrorCodes;
using ILauncherSubpage = NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model.ILauncherSubpage;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.DistributionBuild
{
    internal class NXGBuilder
    {
        private ILogger Logger { get; }
        private IFileSystemAccessor FileSystemAccessor { get; }
        private ITargetRootDirectoryMapper TargetRootDirectoryMapper { get; }
        /// <summary>
        /// Lazy NXG application references keyed by product version; an application is created only
        /// when its Value is first read during content-definition generation.
        /// </summary>
        private IDictionary<Version, Lazy<ILVNXGApplication>> VersionedAppReferences { get; }

        private IContentDefinitionPlacementStrategy ContentDefinitionPlacementStrategy { get; }

        /// <summary>
        /// Names of the hidden per-project directories that BuildPostCopy copies beside each staged
        /// project.
        /// </summary>
        public const string CacheFolderName = ".cache";
        internal const string ContentDefinitionFileExtension = ".contentdef";
        public const string CapturedDataFolderName = "NI Project Data";

        public NXGBuilder(ILogger logger,
            IFileSystemAccessor fileSystemAccessor,
            ITargetRootDirectoryMapper targetRootDirectoryMapper,
            ILabVIEWNXGApplication application,
            IContentDefinitionPlacementStrategy contentDefinitionPlacementStrategy)
        {
            Logger                           = logger;
            FileSystemAccessor               = fileSystemAccessor;
            TargetRootDirectoryMapper        = targetRootDirectoryMapper;
            VersionedAppReferences           = application.VersionedAppReferences;
            ContentDefinitionPlacementStrategy = contentDefinitionPlacementStrategy;
        }

        public void BuildPreCopy(IDistributionGroup distributionGroup, CancellationToken token)
        {
            RenameVersionFolders(distributionGroup, token);
        }

        public void BuildPostCopy(IDistributionGroup distributionGroup, string stageDirectoryFullPath, CancellationToken token)
        {
            foreach (var distribution in distributionGroup.Distributions)
            {
                foreach (var projectDistributionItem in distribution.DistributionItems.Where(item => item.IsProject()))
                {
                    token.ThrowIfCancellationRequested();
                    // Both hidden directories are copied for each project item, and cancellation
                    // is checked before each item.
                    CopyHiddenProjectDirectory(distribution, projectDistributionItem, stageDirectoryFullPath, CacheFolderName, token);
                    CopyHiddenProjectDirectory(distribution, projectDistributionItem, stageDirectoryFullPath, CapturedDataFolderName, token);
                }

                // Content definitions are built once per distribution, after its project
                // directories have been copied.
                BuildContentDefinitionFiles(distribution, stageDirectoryFullPath, token);
            }
        }

        /// <summary>
        /// Only packages are considered, and within them only items under an add-ons target root
        /// whose path has a placeholder folder. DestinationRelativePath itself is not changed; the
        /// override holds the versioned path.
        /// </summary>
        private void RenameVersionFolders(IDistributionGroup distributionGroup, CancellationToken token)
        {
            foreach (var distribution in distributionGroup.Distributions)
            {
                if (distribution is IPackage package)
                {
                    foreach (var distributionItem in package.DistributionItems)
                    {
                        token.ThrowIfCancellationRequested();
                        if (distributionItem.IsUnderAddonsTargetRootDirectory(TargetRootDirectoryMapper))
                        {
                            var segments = new PathSegmentCollection(distributionItem.DestinationRelativePath);
                            // The placeholder is matched case-insensitively.
                            if (segments.Any(s => string.Equals(s.Name, Plugin.VersionFolderPlaceholder, StringComparison.OrdinalIgnoreCase)))
                            {
                                distributionItem.DestinationRelativePathStagingOverride = ReplaceVersionInPath(segments, package);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the path segment by segment, replacing each placeholder folder with the package
        /// version, then appends the leaf name. With folder segments A, placeholder and B, leaf
        /// x.vi and version 2.0, the loop yields A/2.0/B and the result is A/2.0/B/x.vi.
        /// </summary>
        private static string ReplaceVersionInPath(PathSegmentCollection segments, IPackage package)
        {
            var newPath = string.Empty;

            foreach (var segment in segments)
            {
                if (string.Equals(segment.Name, Plugin.VersionFolderPlaceholder, StringComparison.OrdinalIgnoreCase))
                {
                    newPath = NiLongPath.Combine(newPath, package.Version);
                }
                else
                {
                    newPath = NiLongPath.Combine(newPath, segment.Name);
                }
            }

            return NiLongPath.Combine(newPath, segments.LeafSegment.Name);
        }

        private void BuildContentDefinitionFiles(IDistribution distribution, string stageDirectoryFullPath, CancellationToken token)
        {
            // The placement strategy decides which launcher subpages get files and at which
            // destination paths.
            var contentDefinitionPlacements = ContentDefinitionPlacementStrategy.Compute(distribution);
            foreach (var (destinationRelativePath, launcherSubpage) in contentDefinitionPlacements)
            {
                // Only placements whose destination maps to an add-ons target root get a content
                // definition file; all others are skipped.
                if (TargetRootDirectoryMapper.GetRootDirectoryOfLogicalName(destinationRelativePath) is IAddonsTargetRootDirectory addonsTargetRootDirectory)
                {
                    token.ThrowIfCancellationRequested();

                    // Versions older than InitialVersionSupportingContentDef cannot take content
                    // definitions. The method logs a message and returns, so no later placements
                    // of this distribution are processed, including those for other versions.
                    if (addonsTargetRootDirectory.ProductVersion < RegistryLookup.InitialVersionSupportingContentDef)
                    {
                        Logger.LogMessage(MessageMetadata.ExamplePublishingIsNotAvailableForTheTargetedVersionOfLabVIEWNXG, Operation.BuildPackage, duration: default, null, new[] { addonsTargetRootDirectory.ProductVersion }, null);
                        return;
                    }

                    // When no application reference is registered for that version, the same early
                    // return follows the log message.
                    if (!VersionedAppReferences.TryGetValue(addonsTargetRootDirectory.ProductVersion, out var nxgApp))
                    {
                        Logger.LogMessage(MessageMetadata.LabVIEWNXGNotInstalledForAddonVersion, Operation.BuildPackage, duration: default, null, new[] { addonsTargetRootDirectory.ProductVersion }, null);
                        return;
                    }

                    // The directory part of the destination path is passed to the conversion as
                    // fileFriendlyName.
                    var fileFriendlyName = NiLongPath.GetDirectoryName(destinationRelativePath);
                    // Converts the plugin's subpage model into the NXG launcher's own type so the
                    // NXG application can write the file; the cast requires the conversion of a
                    // subpage to yield an ILVNXGLauncherSubpage.
                    var comLauncherSubpage = (ILVNXGLauncherSubpage)ConvertToComLauncherContentVisitor.Convert(launcherSubpage, fileFriendlyName, distribution, TargetRootDirectoryMapper);

                    // The file is written at the staged location of the placement's destination
                    // and then registered so that it is included in the distribution.
                    string targetPath = TargetRootDirectoryMapper.GetTargetStagePath(stageDirectoryFullPath, destinationRelativePath);
                    nxgApp.Value.GetPlugin<ILVNXGLauncher>().GenerateContentDefinitionFileForSubpage(comLauncherSubpage, targetPath, true);
                    distribution.AddPluginAddedFile(targetPath);
                }
            }
        }

        /// <summary>
        /// Looks for the hidden directory beside the project's source file and, if it exists,
        /// copies it beside the staged project. The staging override is used when
        /// RenameVersionFolders set one, so the copy lands in the versioned folder. An existing
        /// destination directory is left untouched, so projects staged into the same folder copy it
        /// only once.
        /// </summary>
        private void CopyHiddenProjectDirectory(IDistribution distribution, IDistributionItem projectDistributionItem, string stageDirectoryFullPath, string hiddenDirectoryName, CancellationToken token)
        {
            string sourceProjectAssetDirectory = NiLongPath.Combine(NiLongPath.GetDirectoryName(projectDistributionItem.SourceItem.AbsolutePath), hiddenDirectoryName);
            if (FileSystemAccessor.DirectoryExists(sourceProjectAssetDirectory))
            {
                string destinationTargetPath = TargetRootDirectoryMapper.GetTargetStagePath(stageDirectoryFullPath, projectDistributionItem.DestinationRelativePathStagingOverride ?? projectDistributionItem.DestinationRelativePath);
                string destinationProjectAssetCachePath = NiLongPath.Combine(NiLongPath.GetDirectoryName(destinationTargetPath), hiddenDirectoryName);
                if (!FileSystemAccessor.DirectoryExists(destinationProjectAssetCachePath))
                {
                    token.ThrowIfCancellationRequested();
                    FileSystemAccessor.CopyDirectory(sourceProjectAssetDirectory, destinationProjectAssetCachePath);
                    AddPluginAddedDirectory(distribution, destinationProjectAssetCachePath, token);
                }
            }
        }

        /// <summary>
        /// Registers every file in the directory tree recursively, handling each directory's files
        /// before its subdirectories.
        /// </summary>
        private void AddPluginAddedDirectory(IDistribution distribution, string directory, CancellationToken token)
        {
            foreach (var file in FileSystemAccessor.GetFiles(directory))
            {
                token.ThrowIfCancellationRequested();
                distribution.AddPluginAddedFile(file);
            }

            foreach (var subDirectory in FileSystemAccessor.GetDirectories(directory))
            {
                AddPluginAddedDirectory(distribution, subDirectory, token);
            }
        }
    }
}
