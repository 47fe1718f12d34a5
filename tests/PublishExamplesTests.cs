/*
 * Tests the publish-examples option: the dialog goes to the presenter, and launcher content is
 * fetched from NXG for a given version. It also merges saved user content into NXG's tree, prunes
 * the result to the user's branches and resolves a leaf against package items. HostWithNxgLauncher
 * writes LauncherXml as the launcher file of a 5.0 install, and the fixed identifiers below let
 * assertions match nodes read from it.
 */
using System;
using System.IO;
using System.Linq;
using Autofac;
using Autofac.Core;
using LabVIEWNXG.StandIn;
using NationalInstruments.PackageBuilder.Engine.Models;
using NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Design;
using NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.DistributionBuild;
using NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model;
using Xunit;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Tests
{
    public class PublishExamplesTests
    {
        /// <summary>
        /// Fixed identifiers written into LauncherXml so the tests can compare the nodes they read
        /// back.
        /// </summary>
        private static readonly Guid LearningPage = new Guid("0B6D3B2E-7F1A-4C1E-9E55-3A0F2B8C4D11");
        private static readonly Guid HardwarePage = new Guid("5C2A9E47-1D3B-4F6A-8B0C-7E9D1F2A3B44");
        private static readonly Guid NxgCategory = new Guid("9A8B7C6D-5E4F-4A3B-2C1D-0E9F8A7B6C55");
        private static readonly Guid NxgLeaf = new Guid("1F2E3D4C-5B6A-4978-8695-A4B3C2D1E066");

        /// <summary>
        /// Two pages; only Learning has children: the Examples subpage with one category holding
        /// one leaf.
        /// </summary>
        private static readonly string LauncherXml =
            $@"<Root>
                 <Page Identifier=""{LearningPage}"" DisplayName=""Learning"" Description=""Learn LabVIEW NXG"">
                   <Subpage Identifier=""{ContentDefinitionPlacementStrategy.ExamplesSubpageIdentifier}"" DisplayName=""Examples"">
                     <Category Identifier=""{NxgCategory}"" DisplayName=""Fundamentals"">
                       <Leaf Identifier=""{NxgLeaf}"" DisplayName=""Loops"" Description=""Loop examples"" FilePath=""Loops.lvproject"" />
                     </Category>
                   </Subpage>
                 </Page>
                 <Page Identifier=""{HardwarePage}"" DisplayName=""Hardware"" />
               </Root>";

        [Fact]
        public void OptionDialogShowsThePresenterTheOptionValueAndTheDistribution()
        {
            using (var host = new PluginHost())
            {
                var package = new Package("examples", "1.0.0");
                // The option's value is dialog values; its first value is the launcher content the
                // dialog edits.
                var values = (IDialogConfigurationOptionValues)host.Plugin.DistributionConfigurationOptions.Single().Value;

                // Wait blocks until the dialog task completes, so the presenter's record is there
                // before the assertions run.
                values.ShowDialogAsync(package).Wait();

                var call = Assert.Single(host.Presenter.Calls);
                // The presenter gets the option's own value and the package itself, not copies.
                Assert.Same(values.Values[0], call.Value);
                Assert.Same(package, call.Distribution);
            }
        }

        [Fact]
        public void LauncherOfTheAddonsNxgVersionIsFetchedFromNxg()
        {
            using (var host = HostWithNxgLauncher())
            {
                var factory = host.Container.Resolve<LauncherContentProvider.Factory>();

                var root = factory(new Version(5, 0)).FetchNxgLauncherContent();

                Assert.IsType<LauncherRoot>(root);
                Assert.Equal(new[] { LearningPage, HardwarePage }, root.Children.Select(page => page.Identifier));
                var learning = Assert.IsType<LauncherPage>(root.Children.First());
                Assert.Equal("Learning", learning.DisplayName);
                Assert.Equal("Learn LabVIEW NXG", learning.Description);
                var examples = Assert.IsType<LauncherSubpage>(learning.Children.Single());
                Assert.Equal(ContentDefinitionPlacementStrategy.ExamplesSubpageIdentifier, examples.Identifier);
                var category = Assert.IsType<LauncherCategory>(examples.Children.Single());
                Assert.Equal("Fundamentals", category.DisplayName);
                var leaf = Assert.IsType<LauncherLeaf>(category.Children.Single());
                // The leaf keeps NXG's identifier, display name and description.
                Assert.Equal((NxgLeaf, "Loops", "Loop examples"), (leaf.Identifier, leaf.DisplayName, leaf.Description));
                // Nothing read from NXG is marked user-created; pruning later depends on this.
                Assert.DoesNotContain(root.GetSelfAndDescendants(), content => content.UserCreated);

                // This host has no 6.0 install, so creating a provider fails; Autofac wraps the
                // ArgumentOutOfRangeException in a DependencyResolutionException.
                var exception = Assert.Throws<DependencyResolutionException>(() => factory(new Version(6, 0)));
                Assert.IsType<ArgumentOutOfRangeException>(exception.GetBaseException());
            }
        }

        [Fact]
        public void SavedContentIsMergedIntoNxgsLauncherAndPrunedToTheUsersBranches()
        {
            using (var host = HostWithNxgLauncher())
            {
                // Saved content reuses NXG's Learning page and Examples subpage identifiers, so
                // merging joins these nodes with NXG's. Only the category and leaf are
                // user-created.
                var saved = new LauncherRoot();
                var page = new LauncherPage(LearningPage);
                var subpage = new LauncherSubpage(ContentDefinitionPlacementStrategy.ExamplesSubpageIdentifier);
                var category = new LauncherCategory(Guid.NewGuid()) { DisplayName = "Mine", UserCreated = true };
                var leaf = new LauncherLeaf(Guid.NewGuid()) { UserCreated = true, DestinationRelativePath = "[LabVIEW NXG 5.0 Addons]/Old/Project.lvproject" };
                category.Children.Add(leaf);
                subpage.Children.Add(category);
                page.Children.Add(subpage);
                saved.Children.Add(page);
                var nxgLauncher = host.Container.Resolve<LauncherContentProvider.Factory>()(new Version(5, 0)).FetchNxgLauncherContent();

                // Pages keep NXG's order, and the saved category is placed after NXG's
                // Fundamentals under the shared Examples subpage.
                var merged = saved.MergeWithReferenceContent(nxgLauncher);

                Assert.Equal(new[] { LearningPage, HardwarePage }, merged.Children.Select(c => c.Identifier));
                var mergedExamples = merged.Children.First().Children.Single();
                Assert.Equal(new[] { NxgCategory, category.Identifier }, mergedExamples.Children.Select(c => c.Identifier));
                Assert.Equal(leaf, mergedExamples.Children.Last().Children.Single());

                // Keeps a node if it is user-created or has a kept descendant, so Hardware and
                // Fundamentals drop out and a single root is left.
                var pruned = Assert.IsType<LauncherRoot>(merged.PruneTree((content, descendantIncluded) => descendantIncluded || content.UserCreated).Single());

                // Pre-order from the root: Learning, Examples, the user category, then its leaf.
                Assert.Equal(new[] { pruned.Identifier, LearningPage, subpage.Identifier, category.Identifier, leaf.Identifier }, pruned.GetSelfAndDescendants().Select(c => c.Identifier));

                var package = new Package("examples", "1.0.0");
                var moved = package.Add(new DistributionFileItem("[LabVIEW NXG 5.0 Addons]/New/Project.lvproject", null));
                package.Add(new DistributionFileItem("[LabVIEW NXG 5.0 Addons]/New/Other.lvproject", null));
                // No item has the leaf's Old path, so it matches the only item whose file name is
                // Project.lvproject; Other.lvproject is not matched.
                Assert.Equal(new[] { moved }, leaf.Resolve(package.DistributionItems));
            }
        }

        /// <summary>
        /// Installs 5.0 and writes LauncherXml as the launcher file in its install folder before
        /// the plugin initializes.
        /// </summary>
        private static PluginHost HostWithNxgLauncher() =>
            new PluginHost(h => File.WriteAllText(Path.Combine(h.InstallNxg("5.0"), NxgLauncher.LauncherFileName), LauncherXml));
    }
}
