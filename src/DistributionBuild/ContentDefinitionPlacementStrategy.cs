using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;
using NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.DistributionBuild
{
    /// <summary>
    /// Places one content definition file per subpage with publishable projects, in the directory
    /// the subpage's projects share.
    /// </summary>
    internal class ContentDefinitionPlacementStrategy : IContentDefinitionPlacementStrategy
    {
        private ITargetRootDirectoryMapper TargetRootDirectoryMapper { get; }
        private ILogger Logger { get; }

        public static readonly Guid ExamplesSubpageIdentifier = new Guid("7B34A7FE-79F3-4ADD-AD7E-D434DBE33850");
        public static readonly Guid TemplatesSubpageIdentifier = new Guid("7B498882-3276-4C51-A84A-D835178F080B");
        public static readonly Guid LessonsSubpageIdentifier = new Guid("8F54AEA0-1E03-422F-91BF-4B9A4A4F7DDA");

        public const string ExamplesContentDefinitionFileSuffix = "-xmpl";
        public const string TemplatesContentDefinitionFileSuffix = "-tmpl";
        public const string LessonsContentDefinitionFileSuffix = "-les";

        public ContentDefinitionPlacementStrategy(ITargetRootDirectoryMapper targetRootDirectoryMapper, ILogger logger)
        {
            Verifier.VerifyArgumentIsNotNull(targetRootDirectoryMapper, nameof(targetRootDirectoryMapper));
            Verifier.VerifyArgumentIsNotNull(logger, nameof(logger));

            TargetRootDirectoryMapper = targetRootDirectoryMapper;
            Logger = logger;
        }

        /// <summary>
        /// Computes destinations for the content definition files of each subpage if a user-defined launcher containing a description for the organization of the
        /// products learning resources has been provided to the distribution.
        /// </summary>
        /// <param name="distribution">The distribution for which to compute the author-defined file destinations</param>
        /// <returns>The destinations of the author-defined files together with their subpages, or nothing if the distribution did not contain a user-defined launcher description.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="distribution"/> is <see langword="null"/>.</exception>
        public IEnumerable<(string, ILauncherSubpage)> Compute(IDistribution distribution)
        {
            // This is an iterator, so this check and everything below only run when the result is
            // enumerated.
            Verifier.VerifyArgumentIsNotNull(distribution, nameof(distribution));

            ILauncherContent userDefinedLauncher = distribution.GetUserDefinedLauncherTree();
            if (userDefinedLauncher == null) yield break;

            foreach (var (subpage, projectsToPublish) in GetSubpagesWithProjectsToPublish(userDefinedLauncher, distribution))
            {
                var contentDefinitionDestinationDirectory = GetContentDefinitionDestinationDirectoryForProjects(projectsToPublish);
                // Subpages whose projects share no common directory get no file.
                if (string.IsNullOrEmpty(contentDefinitionDestinationDirectory)) continue;

                var fileName = GetContentDefinitionFileNameForSubpage(subpage, distribution);
                var contentDefinitionDestination = NiLongPath.Combine(contentDefinitionDestinationDirectory, fileName);
                yield return (contentDefinitionDestination, subpage);
            }
        }

        /// <summary>
        /// Returns subpages of the content together with their publishable content, which is content that references a project that 1) will be agent published and hence has a launch entry point,
        /// and 2) has exactly one resolution in the distribution. This method partially prunes <paramref name="content"/> to exclude subpages that do not have any matching
        /// content. If the content references an ambiguous or unknown project, a build error is logged and the build is stopped.
        /// </summary>
        /// <param name="content">The user-defined content.</param>
        /// <param name="distribution">The distribution.</param>
        /// <returns>Subpages found in <paramref name="content"/>, together with their publishable content.</returns>
        private IEnumerable<(ILauncherSubpage, IEnumerable<IDistributionItem>)> GetSubpagesWithProjectsToPublish(ILauncherContent content, IDistribution distribution)
        {
            // Filled by the prune callback. Every missing or ambiguous leaf is reported together
            // before the build stops.
            var missingProjectPaths = new List<string>();
            var ambiguousProjectPaths = new List<string>();
            var resolveCache = new Dictionary<ILauncherLeaf, IDistributionItem>();

            // A node is kept only if the callback returns true. Pages, roots and leaves without a
            // project are always dropped.
            var prunedContent = content.PruneTree((currentContent, descendantIncluded) => {
                switch (currentContent)
                {
                    // Only include subpages that have an included descendant
                    case ILauncherSubpage _ when descendantIncluded:
                        return true;

                    // Only include categories that have an included descendant
                    case ILauncherCategory _ when descendantIncluded:
                        return true;

                    // Only include projects that can be resolved unambiguously in the distribution
                    case ILauncherLeaf leaf when leaf.ReferencesProject():
                    {
                        var resolution = leaf.Resolve(distribution, TargetRootDirectoryMapper);
                        // Exactly one match is required. Two or more count as ambiguous, and none
                        // counts as missing.
                        if (resolution.TryGetSingleElement(out var item))
                        {
                            resolveCache[leaf] = item;
                            return true;
                        }
                        (resolution.Any() ? ambiguousProjectPaths : missingProjectPaths).Add(leaf.DestinationRelativePath);
                        return false;
                    }

                    default:
                        return false;
                }
            }).ToList();

            // Any missing or ambiguous project stops the build after all of them have been logged.
            if (LogMessagesForMissingAndAmbiguousProjectPaths(missingProjectPaths, ambiguousProjectPaths))
                throw new HandledException("Break build: Missing and/or ambiguous projects published");

            var subpages = prunedContent.OfType<ILauncherSubpage>();
            foreach (var subpage in subpages)
            {
                // Leaves kept by the prune are those whose item the callback put into
                // resolveCache, so the lookup finds them.
                var contentAsUnambiguousPublishedProject = 
                    subpage.GetSelfAndDescendants().OfType<ILauncherLeaf>().Select(leaf => resolveCache[leaf]);
                yield return (subpage, contentAsUnambiguousPublishedProject);
            }
        }

        /// <summary>
        /// Returns null when there are no projects or no shared directory. The caller then skips
        /// the subpage.
        /// </summary>
        private string GetContentDefinitionDestinationDirectoryForProjects(IEnumerable<IDistributionItem> projectsToPublish)
        {
            if (!projectsToPublish.Any())            
                return null;        

            // The staging override wins, so a renamed version folder is used instead of the
            // placeholder.
            var destinationRelativePaths = projectsToPublish.Select(item => item.DestinationRelativePathStagingOverride ?? item.DestinationRelativePath);
            var destinationRelativeDirectoryPaths = destinationRelativePaths.Select(path => NiLongPath.GetDirectoryName(path));
            var contentDefinitionDestinationDirectory = GetLongestCommonPath(destinationRelativeDirectoryPaths);                
            if (string.IsNullOrEmpty(contentDefinitionDestinationDirectory))            
                return null;                        

            // If the content definition destination directory equals any destination relative path, "pop" the last component to move up one directory,
            // since no longer are we dealing with a destination directory for a file that has been published.
            // However, if the longest common directory results in a content def destination of the target root directory, do not move up one directory
            // to avoid writing the content definition file to the target root directory.
            if (!IsTargetRootDirectory(contentDefinitionDestinationDirectory))            
                if (destinationRelativeDirectoryPaths.Any(directory => directory.PathEquals(contentDefinitionDestinationDirectory)))                
                    contentDefinitionDestinationDirectory = NiLongPath.GetDirectoryName(contentDefinitionDestinationDirectory);
                            
            return contentDefinitionDestinationDirectory;
        }

        /// <summary>
        /// Example: package "Pkg" on the examples subpage gives "Pkg-xmpl.contentdef". A name
        /// already ending in "-xmpl" is not suffixed twice.
        /// </summary>
        private string GetContentDefinitionFileNameForSubpage(ILauncherSubpage subpage, IDistribution distribution)
        {
            // Packages use the package name. Other distributions use their own name.
            var name = distribution is IPackage package ? package.PackageName : distribution.Name;
            var nameSuffixDelimiter = GetContentDefinitionFileNameSuffixForSubpage(subpage);

            if (!name.PathEndsWith(nameSuffixDelimiter))
                name += nameSuffixDelimiter;

            name += NXGBuilder.ContentDefinitionFileExtension;

            return name;
        }

        private string GetContentDefinitionFileNameSuffixForSubpage(ILauncherSubpage subpage)
        {
            if (subpage.Identifier == ExamplesSubpageIdentifier)
                return ExamplesContentDefinitionFileSuffix;

            if (subpage.Identifier == TemplatesSubpageIdentifier)
                return TemplatesContentDefinitionFileSuffix;

            if (subpage.Identifier == LessonsSubpageIdentifier)
                return LessonsContentDefinitionFileSuffix;

            // Other subpages use the first five hex digits of their identifier. For example, an
            // identifier starting 12345678 gives "-12345".
            return $"-{subpage.Identifier.ToString("N", CultureInfo.InvariantCulture).Substring(0, 5)}";
        }

        /// <summary>
        /// Returns true if either list was non-empty. Both lists are logged before the result is
        /// returned.
        /// </summary>
        private bool LogMessagesForMissingAndAmbiguousProjectPaths(IList<string> missingProjectPaths, IList<string> ambiguousProjectPaths)
        {
            var isAnythingLogged = false;

            if (missingProjectPaths.Any())
            {
                Logger.LogMessage(
                    MessageMetadata.ProjectConfiguredToPublishMissing, Operation.BuildPackage, Duration.NotApplicable, null, null,
                    LogDetails.CreateList(missingProjectPaths, indented: false));
                isAnythingLogged = true;
            }

            if (ambiguousProjectPaths.Any())
            {
                Logger.LogMessage(
                    MessageMetadata.ProjectConfiguredToPublishAmbiguous, Operation.BuildPackage, Duration.NotApplicable, null, null,
                    LogDetails.CreateList(ambiguousProjectPaths, indented: false));
                isAnythingLogged = true;
            }

            return isAnythingLogged;
        }

        /// <summary>
        /// Compares paths component by component. "A\B\C" and "A\B\D" give "A\B". An empty input or
        /// no shared first component gives null.
        /// </summary>
        private string GetLongestCommonPath(IEnumerable<string> paths)
        {
            var partsOfPaths = paths.Select(path => SplitPath(path)).ToArray();
 
            var longestCommonPathLength = partsOfPaths.Select(parts => parts.Length).MinOrDefault(0);
            var index = 0;
            // The minimum length bounds the index, so no array is read past its end.
            while (index < longestCommonPathLength &&
                partsOfPaths.Select(path => path[index]).All(part => part.PathEquals(partsOfPaths[0][index])))
            {
                index++;
            }
 
            return index > 0 ? JoinPathParts(partsOfPaths[0].Take(index)) : null;
        }

        private string[] SplitPath(string path)
            => path.Split(new[] { NiLongPath.DirectorySeparatorChar, NiLongPath.AltDirectorySeparatorChar });

        private string JoinPathParts(IEnumerable<string> parts)
            => string.Join(NiLongPath.DirectorySeparatorChar.ToString(CultureInfo.InvariantCulture), parts);
        
        /// <summary>
        /// True only when the path is exactly the logical name of the root that owns it.
        /// </summary>
        private bool IsTargetRootDirectory(string destinationRelativePath)
        {
            var destinationDirectory = TargetRootDirectoryMapper.GetRootDirectoryOfLogicalName(destinationRelativePath);
            return destinationRelativePath.PathEquals(destinationDirectory.LogicalName);
        }
    }
}
