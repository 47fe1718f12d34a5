/*
 * Discovers the contents of an NXG project for the package builder. DiscoverDependencies honors
 * cancellation and produces no item when no NXG application reference is available. Otherwise
 * BuildProjectTree opens the project through that application, gathers its distinct item paths and
 * closes it again. It then gives those paths to ProjectTreeBuilder, which builds the project
 * source item. A missing project file, or one that fails to load with a recognized error, becomes
 * a bare item reference instead of a tree. PreDiscovery and PostDiscovery only check for
 * cancellation.
 */
using NationalInstruments.Core.IO;
using NationalInstruments.NIProduct.Integration.Interfaces;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG
{
    internal sealed class Discovery : IDiscovery
    {
        public Discovery(
            IFileSystemAccessor fileSystemAccessor,
            ILabVIEWNXGApplication application,
            ILogger logger)
        {
            FileSystemAccessor = fileSystemAccessor;
            Application = application;
            Logger = logger;
        }

        public void PreDiscovery(CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
        }

        public void PostDiscovery(CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
        }

        public void DiscoverDependencies(string path, ISourceItemCreator sourceItemCreator, CancellationToken token, out ISourceItem projectSourceItem)
        {
            token.ThrowIfCancellationRequested();

            // When there is no application reference, the output item is null. A missing project
            // file, by contrast, still yields a reference item.
            if (Application.LVNXGApplicationReference is null)
            {
                projectSourceItem = null;
                return;
            }

            BuildProjectTree(Application.LVNXGApplicationReference, path, sourceItemCreator, token, out projectSourceItem);
        }

        private IFileSystemAccessor FileSystemAccessor { get; }

        private ILabVIEWNXGApplication Application { get; }

        private ILogger Logger { get; }

        private void BuildProjectTree(ILVNXGApplication application, string projectPath, ISourceItemCreator sourceItemCreator, CancellationToken token, out ISourceItem projectSourceItem)
        {
            token.ThrowIfCancellationRequested();

            // A nonexistent project file still yields an item reference, and no open is attempted.
            if (!FileSystemAccessor.FileExists(projectPath))
            {
                projectSourceItem = sourceItemCreator.GetOrCreateItemReference(projectPath, false);
                return;
            }

            IEnumerable<string> projectItemPaths;
            ILVNXGProject project = null;
            try
            {
                project = application.OpenProject(projectPath);
                projectItemPaths = GetProjectItemPaths(project.GetProjectItems());
            }
            catch (Exception e) when (IsFailedToLoadDocumentException(e))
            {
                // Only load failures recognized by IsFailedToLoadDocumentException are caught; any
                // other exception propagates after the finally block runs. The message names the
                // project file and the highest version key in VersionedAppReferences.
                Logger.LogUserMessageForException(
                    MessageMetadata.LabVIEWNXGProjectFailedToLoad,
                    default(Operation),
                    default(Duration),
                    e,
                    LongPath.GetFileName(projectPath),
                    new object[] { Application.VersionedAppReferences.Keys.Max() });

                projectSourceItem = sourceItemCreator.GetOrCreateItemReference(projectPath, false);
                return;
            }
            finally
            {
                // Runs on success and on failure alike. The project stays null if OpenProject
                // threw, and closing is skipped once the handle is no longer valid.
                if (project is not null && project.IsValid)
                {
                    project.CloseProject();
                }
            }

            // The tree is built after the project is closed, from the path list gathered while it
            // was open.
            ProjectTreeBuilder builder = new ProjectTreeBuilder(sourceItemCreator, projectPath, projectItemPaths);
            projectSourceItem = builder.Build();
        }

        /// <summary>
        /// Matches three specific HResult values or one exact message text. Every other exception
        /// is treated as a real error rather than a failed load.
        /// </summary>
        private static bool IsFailedToLoadDocumentException(Exception e)
        {
            return e.HResult == unchecked((int)0xA0040201) ||
                e.HResult == unchecked((int)0xA0040202) ||
                e.HResult == unchecked((int)0xA0040203) ||
                e.Message == "Incompatible feature set detected while parsing the source file";
        }

        /// <summary>
        /// The list is filled eagerly by index from 0 to Count-1, so the paths stay usable after
        /// the project closes. Only the duplicate removal is deferred, so paths a, b, a come out as
        /// a and b.
        /// </summary>
        private static IEnumerable<string> GetProjectItemPaths(ILVNXGProjectItems projectItems)
        {
            var itemPaths = new List<string>(projectItems.Count);
            for (int i = 0; i < projectItems.Count; i++)
            {
                itemPaths.Add(projectItems.GetItem(i).Path);
            }

            return itemPaths.Distinct();
        }
    }
}
