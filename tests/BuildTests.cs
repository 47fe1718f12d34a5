/*
 * Tests the plugin's two build hooks: BuildPreCopy, which sets staging overrides on items, and
 * BuildPostCopy, which copies hidden project folders and writes content definitions. Each test
 * builds a PluginHost with an NXG version installed and fills a Package through AddProject and
 * Publish. It then runs one hook on a DistributionGroup that wraps the package and checks item
 * overrides, staged files, package.PluginAddedFiles and the logger. Publish hangs a launcher tree
 * on the plugin's only distribution option and attaches that option to the package, which is how
 * BuildPostCopy finds the leaves to publish.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;
using NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.DistributionBuild;
using NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model;
using Xunit;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Tests
{
    public class BuildTests
    {
        /// <summary>
        /// Logical name of the 5.0 installation's Addons root, the same name
        /// TargetRootDirectoryTests expects for a 5.0 install. Destination paths in these tests
        /// start with it so that the host's mapper can place them.
        /// </summary>
        private const string Addons50 = "[LabVIEW NXG 5.0 Addons]";

        [Fact]
        public void PackageVersionFoldersOfAddonsItemsAreStagedUnderThePackageVersion()
        {
            using (var host = new PluginHost(h => h.InstallNxg("5.0")))
            {
                var package = new Package("examples", "1.2.3");
                // Under an Addons root the %package-version% folder is expected to take the
                // package version, so "1.2.3" gives ".../1.2.3/Project/Project.lvproject".
                var addonsItem = package.Add(new DistributionFileItem($"{Addons50}/%package-version%/Project/Project.lvproject", null));
                // Same token under a root that is not an Addons root; the test expects this item
                // to be left alone.
                var otherItem = package.Add(new DistributionFileItem("[Documents]/%package-version%/Readme.txt", null));

                host.Plugin.BuildPreCopy(new DistributionGroup(package), CancellationToken.None);

                Assert.True(addonsItem.DestinationRelativePathStagingOverride.PathEquals($"{Addons50}/1.2.3/Project/Project.lvproject"));
                Assert.Null(otherItem.DestinationRelativePathStagingOverride);
            }
        }

        [Fact]
        public void HiddenProjectFoldersAreCopiedBesideTheStagedProject()
        {
            using (var host = new PluginHost(h => h.InstallNxg("5.0")))
            {
                var package = new Package("examples", "1.0.0");
                AddProject(host, package, $"{Addons50}/Examples/Project/Project.lvproject");
                // AddProject put the project at Project/Project.lvproject, so these folders are
                // siblings of it in the source tree.
                host.WriteFile("Project/.cache/Cache.bin", "cache");
                host.WriteFile("Project/NI Project Data/Captured/Data.tdms", "data");
                var stage = Path.Combine(host.Folder, "Stage");

                host.Plugin.BuildPostCopy(new DistributionGroup(package), stage, CancellationToken.None);

                // The hidden folders are expected in the staged project's own folder, keeping
                // their layout relative to the .lvproject file.
                var stagedFolder = Path.GetDirectoryName(host.Mapper.GetTargetStagePath(stage, $"{Addons50}/Examples/Project/Project.lvproject"));
                var copied = new[] { Path.Combine(stagedFolder, ".cache", "Cache.bin"), Path.Combine(stagedFolder, "NI Project Data", "Captured", "Data.tdms") };
                Assert.Equal("cache", File.ReadAllText(copied[0]));
                Assert.Equal("data", File.ReadAllText(copied[1]));
                // With no Publish call there is no content definition, so PluginAddedFiles holds
                // exactly the two copies, in this order.
                Assert.Equal(copied, package.PluginAddedFiles);
            }
        }

        [Fact]
        public void ContentDefinitionOfTheExamplesSubpageIsWrittenByNxgBesideThePublishedProjects()
        {
            using (var host = new PluginHost(h => h.InstallNxg("5.0")))
            {
                var package = new Package("examples", "1.0.0");
                AddProject(host, package, $"{Addons50}/Examples/Project/Project.lvproject");
                // Publish gives the Examples subpage one category with one leaf that points at the
                // project's destination path.
                var leaf = Publish(host, package, $"{Addons50}/Examples/Project/Project.lvproject");
                var stage = Path.Combine(host.Folder, "Stage");

                host.Plugin.BuildPostCopy(new DistributionGroup(package), stage, CancellationToken.None);

                // The content definition goes one folder above the project's folder (Examples) and
                // is named from the package name plus "-xmpl" for the Examples subpage.
                var contentDefinition = host.Mapper.GetTargetStagePath(stage, $"{Addons50}/Examples/examples-xmpl.contentdef");
                Assert.Equal(new[] { contentDefinition }, package.PluginAddedFiles);
                var subpage = XDocument.Load(contentDefinition).Root;
                Assert.Equal(ContentDefinitionPlacementStrategy.ExamplesSubpageIdentifier, (Guid)subpage.Attribute("Identifier"));
                var category = subpage.Elements().Single();
                Assert.Equal("My Examples", (string)category.Attribute("DisplayName"));
                var leafElement = category.Elements().Single();
                Assert.Equal(leaf.Identifier, (Guid)leafElement.Attribute("Identifier"));
                // FilePath is relative to the content definition's folder, so
                // "Examples/Project/Project.lvproject" becomes "Project/Project.lvproject".
                Assert.Equal("Project/Project.lvproject", (string)leafElement.Attribute("FilePath"));
            }
        }

        [Fact]
        public void ContentDefinitionOfProjectsInSeveralFoldersGoesToTheirCommonFolderNamedForItsSubpage()
        {
            using (var host = new PluginHost(h => h.InstallNxg("5.0")))
            {
                var package = new Package("examples", "1.0.0");
                AddProject(host, package, $"{Addons50}/Templates/A/A.lvproject");
                AddProject(host, package, $"{Addons50}/Templates/B/B.lvproject");
                Publish(host, package, ContentDefinitionPlacementStrategy.TemplatesSubpageIdentifier, $"{Addons50}/Templates/A/A.lvproject", $"{Addons50}/Templates/B/B.lvproject");
                var stage = Path.Combine(host.Folder, "Stage");

                host.Plugin.BuildPostCopy(new DistributionGroup(package), stage, CancellationToken.None);

                // The common folder of Templates/A and Templates/B is Templates, and the Templates
                // subpage gives the "-tmpl" suffix.
                var contentDefinition = host.Mapper.GetTargetStagePath(stage, $"{Addons50}/Templates/examples-tmpl.contentdef");
                var leaves = XDocument.Load(contentDefinition).Root.Descendants("Leaf");
                // Leaves keep the order they were published in, and each path is relative to
                // Templates.
                Assert.Equal(new[] { "A/A.lvproject", "B/B.lvproject" }, leaves.Select(leaf => (string)leaf.Attribute("FilePath")));
            }
        }

        [Fact]
        public void ContentDefinitionsAreNotWrittenForMissingOrAmbiguousProjectsOrForNxgThatCantPublish()
        {
            using (var host = new PluginHost(h => h.InstallNxg("5.0")))
            {
                var package = new Package("examples", "1.0.0");
                AddProject(host, package, $"{Addons50}/Examples/Project/Project.lvproject");
                // The leaf's path matches no item and no item has its file name, so post-copy is
                // expected to throw and log the missing project.
                Publish(host, package, $"{Addons50}/Examples/Missing/Missing.lvproject");

                Assert.Throws<HandledException>(() => host.Plugin.BuildPostCopy(new DistributionGroup(package), host.Folder, CancellationToken.None));
                Assert.True(host.Logged(MessageMetadata.ProjectConfiguredToPublishMissing));
            }

            using (var host = new PluginHost(h => h.InstallNxg("5.0")))
            {
                var package = new Package("examples", "1.0.0");
                AddProject(host, package, $"{Addons50}/A/Project.lvproject");
                AddProject(host, package, $"{Addons50}/B/Project.lvproject");
                // No item has this path, and two items share its file name, so the leaf cannot be
                // matched to a single item.
                Publish(host, package, $"{Addons50}/Moved/Project.lvproject");

                Assert.Throws<HandledException>(() => host.Plugin.BuildPostCopy(new DistributionGroup(package), host.Folder, CancellationToken.None));
                Assert.True(host.Logged(MessageMetadata.ProjectConfiguredToPublishAmbiguous));
            }

            // With NXG 4.0 the step is expected to log and return without throwing, and to add no
            // files.
            using (var host = new PluginHost(h => h.InstallNxg("4.0")))
            {
                var package = new Package("examples", "1.0.0");
                AddProject(host, package, "[LabVIEW NXG 4.0 Addons]/Examples/Project/Project.lvproject");
                Publish(host, package, "[LabVIEW NXG 4.0 Addons]/Examples/Project/Project.lvproject");

                host.Plugin.BuildPostCopy(new DistributionGroup(package), host.Folder, CancellationToken.None);

                Assert.True(host.Logged(MessageMetadata.ExamplePublishingIsNotAvailableForTheTargetedVersionOfLabVIEWNXG));
                Assert.Empty(package.PluginAddedFiles);
            }

            using (var host = new PluginHost(h => h.InstallNxg("5.0")))
            {
                // Adds a 6.0 Addons root to the mapper by hand, so the destination path resolves
                // even though only 5.0 is installed. The step should then report the missing 6.0
                // installation and add nothing.
                host.Mapper.AddRootDirectories(new[] { AddonsTargetRootDirectory.Create(new LabVIEWNXGInstallationInfo(new Version(6, 0), Guid.Empty, host.Folder, host.Folder)) });
                var package = new Package("examples", "1.0.0");
                AddProject(host, package, "[LabVIEW NXG 6.0 Addons]/Examples/Project/Project.lvproject");
                Publish(host, package, "[LabVIEW NXG 6.0 Addons]/Examples/Project/Project.lvproject");

                host.Plugin.BuildPostCopy(new DistributionGroup(package), host.Folder, CancellationToken.None);

                Assert.True(host.Logged(MessageMetadata.LabVIEWNXGNotInstalledForAddonVersion));
                Assert.Empty(package.PluginAddedFiles);
            }
        }

        /// <summary>
        /// Each call rewrites the same source file, Project/Project.lvproject with "&lt;Project
        /// /&gt;", so every project in one host shares that source and only the destination path
        /// differs. Returns the added item so tests can inspect it.
        /// </summary>
        internal static DistributionFileItem AddProject(PluginHost host, Package package, string destinationRelativePath)
        {
            var source = new SourceItemCreator().GetOrCreateItemReference(host.WriteFile("Project/Project.lvproject", "<Project />"), false);
            return package.Add(new DistributionFileItem(destinationRelativePath, source));
        }

        /// <summary>
        /// Sets the package's "Publish examples to LabVIEW NXG" option to publish projects in a category of the Examples subpage.
        /// </summary>
        internal static ILauncherLeaf Publish(PluginHost host, Package package, string projectDestinationRelativePath) =>
            Publish(host, package, ContentDefinitionPlacementStrategy.ExamplesSubpageIdentifier, projectDestinationRelativePath).Single();

        /// <summary>
        /// Builds the tree page &gt; subpage &gt; category &gt; leaves, with one user-created leaf
        /// per path. Every node gets a fresh Guid except the subpage, which takes the given
        /// identifier. The "My Examples" display name is the one the content-definition test reads
        /// back.
        /// </summary>
        internal static ILauncherLeaf[] Publish(PluginHost host, Package package, Guid subpageIdentifier, params string[] projectDestinationRelativePaths)
        {
            var leaves = projectDestinationRelativePaths.Select(path => new LauncherLeaf(Guid.NewGuid()) { UserCreated = true, DestinationRelativePath = path }).ToArray();
            var category = new LauncherCategory(Guid.NewGuid()) { UserCreated = true, DisplayName = "My Examples" };
            var subpage = new LauncherSubpage(subpageIdentifier);
            var page = new LauncherPage(Guid.NewGuid());
            category.Children.AddRange(leaves);
            subpage.Children.Add(category);
            page.Children.Add(subpage);

            // Takes the plugin's single distribution option; its first value is the launcher
            // content value, and the new page goes under that content's root.
            var option = host.Plugin.DistributionConfigurationOptions.Single();
            ((ILauncherContentConfigurationOptionValue)option.Value.Values[0]).Value.Children.Add(page);
            package.PluginConfigurationOptions.Add(option);
            // The leaves come back in the order of the given paths.
            return leaves;
        }
    }
}
