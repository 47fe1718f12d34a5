/*
 * Tests DiscoverDependencies, which turns a .lvproject file into a tree of source items.
 * WriteProject creates the files that ProjectXml names under host.Folder, and Discover calls the
 * plugin with a new SourceItemCreator and returns the item it gives back. The tests check the
 * tree's shape and what comes back when the project, NXG or its COM registration is missing. They
 * also check that disposing the plugin disposes the NXG applications it started.
 */
using System;
using System.Linq;
using System.Threading;
using LabVIEWNXG.StandIn;
using Microsoft.Win32;
using NationalInstruments.NIProduct.Integration.Interfaces;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;
using Xunit;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Tests
{
    public class DiscoveryTests
    {
        /// <summary>
        /// Holds a file in a subfolder, a .gtype folder with a same-named file plus a member, and a
        /// Link that leaves the project's folder.
        /// </summary>
        internal const string ProjectXml =
            @"<Project>
                <Item Path=""Project.lvproject"" />
                <Item Path=""Sub/File.gvi"" />
                <Item Path=""Type.gtype/Type.gtype"" />
                <Item Path=""Type.gtype/Member.gvi"" />
                <Link Path=""../Outside/Shared.gvi"" />
              </Project>";

        [Fact]
        public void ProjectGivesItsFoldersFileDerFoldersAsFilesAndItsLinksUnderAVirtualFolder()
        {
            using (var host = new PluginHost(h => h.InstallNxg("5.0")))
            {
                var projectPath = WriteProject(host, ProjectXml);

                var project = Discover(host, projectPath);

                Assert.Equal(projectPath, project.AbsolutePath);
                // Expected order: folders named by items first (Sub, Type.gtype), then the virtual
                // Links folder that holds the project's links.
                Assert.Equal(new[] { "Sub", "Type.gtype", "Links" }, project.DependentItems.Select(item => item.Name));
                var sub = project.DependentItems.ElementAt(0);
                Assert.True(sub.IsDirectory);
                Assert.Equal("File.gvi", Assert.Single(sub.DependentItems).Name);
                var fileDer = project.DependentItems.ElementAt(1);
                Assert.Equal(host.Folder + "/Project/Type.gtype/Type.gtype", fileDer.AbsolutePath);
                // The Type.gtype file stands for its folder, so the folder's other item,
                // Member.gvi, becomes its dependent.
                Assert.True(fileDer.IsProxyForParentDirectory);
                Assert.Equal("Member.gvi", Assert.Single(fileDer.DependentItems).Name);
                var links = project.DependentItems.ElementAt(2);
                Assert.True(links.IsVirtual);
                var outside = Assert.Single(links.DependentItems);
                Assert.True(outside.IsVirtual);
                // The link's "../Outside" path is resolved against the project's folder; its
                // parent item is virtual too.
                Assert.Equal(host.Folder + "/Outside/Shared.gvi", Assert.Single(outside.DependentItems).AbsolutePath);
            }
        }

        [Fact]
        public void ProjectThatCantBeOpenedGivesABareItemOrNone()
        {
            using (var host = new PluginHost(h => h.InstallNxg("5.0")))
            {
                var missingPath = host.Folder + "/Missing/Missing.lvproject";
                // A project file that does not exist still yields an item, just with no
                // dependents.
                Assert.Empty(Discover(host, missingPath).DependentItems);

                // "<Project>" is unclosed XML, so the load fails; the item keeps its path, has no
                // dependents and the failure is logged.
                var unreadablePath = WriteProject(host, "<Project>");
                var unreadable = Discover(host, unreadablePath);
                Assert.Equal(unreadablePath, unreadable.AbsolutePath);
                Assert.Empty(unreadable.DependentItems);
                Assert.True(host.Logged(MessageMetadata.LabVIEWNXGProjectFailedToLoad));
            }

            using (var host = new PluginHost())
            {
                // This host installs no NXG, so discovery returns null and logs that NXG is not
                // installed.
                Assert.Null(Discover(host, WriteProject(host, ProjectXml)));
                Assert.True(host.Logged(MessageMetadata.LabVIEWNXGNotInstalled));
            }

            using (var host = new PluginHost(h =>
            {
                h.InstallNxg("5.0");
                // Deletes the registry key of ILVNXGApplication's interface GUID (braced "B"
                // format) after installing, so NXG is found but cannot be reached over COM.
                Registry.ClassesRoot.DeleteSubKeyTree($@"Interface\{typeof(ILVNXGApplication).GUID:B}");
            }))
            {
                Assert.Null(Discover(host, WriteProject(host, ProjectXml)));
                Assert.True(host.Logged(MessageMetadata.CannotConnectToLabVIEWNXG));
            }
        }

        [Fact]
        public void DisposingThePluginDisposesTheNxgApplicationsItStarted()
        {
            var host = new PluginHost(h => h.InstallNxg("5.0"));
            // The using block still disposes the host, and PluginHost.Dispose calls Plugin.Dispose
            // a second time after the explicit call below.
            using (host)
            {
                // Discovery is what starts the applications; both the unversioned reference and
                // the 5.0 one are read after it.
                Discover(host, WriteProject(host, ProjectXml));
                var application = (NxgApplication)host.Plugin.Application.LVNXGApplicationReference;
                var versionedApplication = (NxgApplication)host.Plugin.Application.VersionedAppReferences[new Version(5, 0)].Value;

                host.Plugin.Dispose();

                Assert.True(application.IsDisposed);
                Assert.True(versionedApplication.IsDisposed);
            }
        }

        /// <summary>
        /// Writes an empty file for each path ProjectXml names, then the project itself with the
        /// given xml, and returns the project's path.
        /// </summary>
        internal static string WriteProject(PluginHost host, string xml)
        {
            host.WriteFile("Project/Sub/File.gvi");
            host.WriteFile("Project/Type.gtype/Type.gtype");
            host.WriteFile("Project/Type.gtype/Member.gvi");
            host.WriteFile("Outside/Shared.gvi");
            return host.WriteFile("Project/Project.lvproject", xml);
        }

        /// <summary>
        /// Returns whatever item the plugin set through its out parameter; the tests expect null
        /// when NXG is missing or cannot be reached.
        /// </summary>
        internal static ISourceItem Discover(PluginHost host, string projectPath)
        {
            host.Plugin.DiscoverDependencies(projectPath, new SourceItemCreator(), CancellationToken.None, out var item);
            return item;
        }
    }
}
