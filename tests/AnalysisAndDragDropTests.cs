/*
 * Tests the plugin's two analysis rules and its drag-and-drop checks through a PluginHost with
 * LabVIEW NXG versions installed. The first test discovers a project, puts its files under the 5.0
 * Add-ons root, and checks what each rule reports when all files are present and when two are left
 * out. The second puts a project in one Add-ons root. It then checks that project files dropped
 * into the other root are refused, and that other drops pass.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;
using Xunit;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Tests
{
    public class AnalysisAndDragDropTests
    {
        /// <summary>
        /// Bracketed logical names of the Add-ons roots for NXG 5.0 and 5.1; every distribution
        /// path in these tests starts with one of them.
        /// </summary>
        private const string Addons50 = "[LabVIEW NXG 5.0 Addons]";
        private const string Addons51 = "[LabVIEW NXG 5.1 Addons]";

        [Fact]
        public void AnalysisRulesReportProjectLinksAndProjectFilesMissingFromTheDistribution()
        {
            using (var host = new PluginHost(h => h.InstallNxg("5.0")))
            {
                var project = DiscoveryTests.Discover(host, DiscoveryTests.WriteProject(host, DiscoveryTests.ProjectXml));
                // The list is built here, before the extra dependency is added further down, so
                // Member.gvi appears in it only once.
                var files = Flatten(project).Where(item => !item.IsDirectory).ToList();
                var package = new Package("examples", "1.0.0");
                // Every discovered file, the project included, goes into the package; items[0] is
                // the project's own item because Flatten yields a parent before its dependents.
                var items = files.Select(file => package.Add(new DistributionFileItem($"{Addons50}/Examples/{file.Name}", file))).ToList();
                var rules = host.Plugin.GetAnalysisRules().ToList();
                var linkRule = rules.OfType<IAnalysisRule<IDistributionGroup>>().Single();
                var missingChildRule = rules.OfType<IAnalysisRule<IDistributionItem>>().Single();

                var linkReport = linkRule.Execute(new DistributionGroup(package), CancellationToken.None);
                Assert.Equal(MessageMetadata.ProjectLinksDetected, linkReport.Metadata);
                // The link rule reports the distribution path of the linked file, not its source
                // path.
                Assert.Equal(new[] { $"{Addons50}/Examples/Shared.gvi" }, linkReport.Details.Items);
                // With every file of the project packaged, the missing-children rule gives null
                // rather than an empty report.
                Assert.Null(missingChildRule.Execute(items[0], CancellationToken.None));

                var withoutMember = new Package("examples", "1.0.0");
                var projectItem = withoutMember.Add(new DistributionFileItem($"{Addons50}/Examples/Project.lvproject", project));
                foreach (var file in files.Where(file => file.Name != "Member.gvi" && file.Name != "Shared.gvi" && file != project))
                {
                    withoutMember.Add(new DistributionFileItem($"{Addons50}/Examples/{file.Name}", file));
                }

                // A member that a project file calls too is reached twice.
                files.Single(file => file.Name == "File.gvi").AddDependentItem(files.Single(file => file.Name == "Member.gvi"));
                var missingReport = missingChildRule.Execute(projectItem, CancellationToken.None);
                Assert.Equal(MessageMetadata.LabVIEWNXGProjectMissingFiles, missingReport.Metadata);
                // Missing children come back as source paths under the host folder, in this order,
                // each listed once even though Member.gvi is reached twice.
                Assert.Equal(new[] { host.Folder + "/Project/Type.gtype/Member.gvi", host.Folder + "/Outside/Shared.gvi" }, missingReport.Details.Items);
                // With Shared.gvi left out, the group holds no link and the rule gives null.
                Assert.Null(linkRule.Execute(new DistributionGroup(withoutMember), CancellationToken.None));
            }
        }

        [Fact]
        public void ItemsGoIntoOneAddonsRootOnly()
        {
            using (var host = new PluginHost(h =>
            {
                h.InstallNxg("5.0");
                h.InstallNxg("5.1");
            }))
            {
                var creator = new SourceItemCreator();
                var package = new Package("examples", "1.0.0");
                var folder = package.Add(new DistributionDirectoryItem($"{Addons50}/Examples"));
                // At this point only the 5.0 root holds an example project.
                var file = package.Add(new DistributionFileItem($"{Addons50}/Examples/Project.lvproject", creator.GetOrCreateItemReference(host.WriteFile("Project.lvproject"), false)));
                var target = package.Add(new DistributionDirectoryItem($"{Addons51}/Examples"));
                var dropped = creator.GetOrCreateItemReference(host.WriteFile("Other.lvproject"), false);

                // A project dropped into the other Add-ons root is refused, with a reason naming
                // its source path; dropped into the same root it passes and the reason is null.
                Assert.False(host.Plugin.CanDropSourceItem(package, $"{Addons51}/Examples", dropped, out var reason));
                Assert.Equal($"Cannot drop {dropped.AbsolutePath} because another LabVIEW NXG Add-on already contains example projects", reason);
                Assert.True(host.Plugin.CanDropSourceItem(package, $"{Addons50}/Examples", dropped, out reason));
                Assert.Null(reason);

                var other = package.Add(new DistributionFileItem($"{Addons51}/Other.lvproject", dropped));
                // FilterDrop leaves refused items out of its result and names each one in the
                // reasons by its distribution path.
                Assert.Empty(host.Plugin.FilterDrop(package, target, new[] { other }, out var reasons));
                Assert.Equal(new[] { $"Cannot drop {Addons51}/Other.lvproject because another LabVIEW NXG Add-on already contains example projects" }, reasons);
                Assert.Equal(new[] { file }, host.Plugin.FilterDrop(package, folder, new[] { file }, out reasons));
                // A directory item is not a project file, so it may go into the 5.1 root; the
                // reasons checked next come from this call.
                Assert.Equal(new[] { folder }, host.Plugin.FilterDrop(package, target, new[] { folder }, out reasons));
                Assert.Empty(reasons);
            }
        }

        /// <summary>
        /// A pre-order walk: the item first, then each dependent's own walk in turn, so a file
        /// reached through two parents appears twice.
        /// </summary>
        private static IEnumerable<ISourceItem> Flatten(ISourceItem item) => item.ToEnumerable().Concat(item.DependentItems.SelectMany(Flatten));
    }
}
