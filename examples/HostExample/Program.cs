/*
 * Loads the plugin assembly from the application base directory through a MEF catalog, registers
 * every exported IPluginModule in an Autofac builder along with the host's logger, file system
 * accessor and target-root mapper, and expects exactly one exported IPlugin. The plugin is
 * initialized with the built container, its target root directories are added to the mapper, and
 * discovery runs as PreDiscovery, DiscoverDependencies and then PostDiscovery. When discovery
 * gives a project and the plugin has a root directory, Build packages every file of the project
 * tree, runs the plugin's analysis rules, and copies the files to the stage folder between
 * BuildPreCopy and BuildPostCopy. Logged messages are printed once the containers are disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Threading;
using Autofac;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace HostExample
{
    /// <summary>
    /// Does Package Builder's part for the LabVIEW NXG plugin: finds it with MEF, registers its modules in Autofac,
    /// initializes it, then discovers a project, analyzes and builds a package that holds it.
    /// Usage: HostExample &lt;project.lvproject&gt; &lt;stage folder&gt;
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // Any other argument count exits with code 1; every path past this check returns 0.
            if (args.Length != 2)
            {
                Console.Error.WriteLine("Usage: HostExample <project.lvproject> <stage folder>");
                return 1;
            }

            // Both paths are made absolute against the current directory before the plugin or the
            // stage copy uses them.
            var projectPath = Path.GetFullPath(args[0]);
            var stage = Path.GetFullPath(args[1]);
            var pluginAssembly = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.dll");
            var logger = new Logger();
            var fileSystemAccessor = new FileSystemAccessor();
            var mapper = new TargetRootDirectoryMapper();

            using (var catalog = new AssemblyCatalog(pluginAssembly))
            using (var composition = new CompositionContainer(catalog))
            {
                var builder = new ContainerBuilder();
                foreach (var module in composition.GetExportedValues<IPluginModule>())
                {
                    builder.RegisterModule(module);
                }

                builder.RegisterInstance(logger).As<ILogger>();
                builder.RegisterInstance(fileSystemAccessor).As<IFileSystemAccessor>();
                builder.RegisterInstance(mapper).As<ITargetRootDirectoryMapper>();

                // Single() below throws if the assembly exports no IPlugin or more than one.
                using (var container = builder.Build())
                using (var plugin = composition.GetExportedValues<IPlugin>().Single())
                {
                    // The same mapper, accessor and logger instances registered in the container
                    // are also passed in directly, so the plugin and its modules share one of
                    // each.
                    plugin.Initialize(container, null, mapper, fileSystemAccessor, null, logger, null);
                    // The mapper learns the roots here, before Build asks it for stage paths.
                    mapper.AddRootDirectories(plugin.TargetRootDirectories);
                    Console.WriteLine($"{plugin.Name}: {string.Join(", ", plugin.TargetRootDirectories.Select(root => $"{root.LogicalName} at {root.PhysicalPath}"))}");

                    plugin.PreDiscovery(CancellationToken.None);
                    // project comes back through the out parameter and may be null; Print reports
                    // that case instead of failing.
                    plugin.DiscoverDependencies(projectPath, new SourceItemCreator(), CancellationToken.None, out var project);
                    plugin.PostDiscovery(CancellationToken.None);
                    Print(project, string.Empty);

                    // Only the first root is used, so every packaged file goes under that root's
                    // logical name.
                    var root = plugin.TargetRootDirectories.FirstOrDefault();
                    if (project != null && root != null)
                    {
                        Build(plugin, mapper, project, root, stage);
                    }
                }
            }

            // This runs after disposal, so it includes everything logged during discovery and
            // build.
            foreach (var message in logger.Messages)
            {
                Console.WriteLine($"{message.Metadata.Code}: {message.Text}");
            }

            return 0;
        }

        private static void Build(IPlugin plugin, ITargetRootDirectoryMapper mapper, ISourceItem project, TargetRootDirectory root, string stage)
        {
            // The package takes the project file's name without extension, for example
            // Demo.lvproject gives Demo, with a fixed version of 1.0.0.
            var package = new Package(Path.GetFileNameWithoutExtension(project.AbsolutePath), "1.0.0");
            // With a root named Documents this gives Documents/%package-version%/Demo; the
            // placeholder stays in the text as written.
            var folder = $"{root.LogicalName}/%package-version%/{package.PackageName}";
            // Distinct drops an item reached through more than one parent, and files are laid out
            // flat by Name, so equally named files from different folders get the same
            // destination.
            foreach (var file in Flatten(project).Where(item => !item.IsDirectory).Distinct())
            {
                package.Add(new DistributionFileItem($"{folder}/{file.Name}", file));
            }

            var group = new DistributionGroup(package);
            // The rules are listed once; reports is lazy, so the rules run inside the loop below,
            // group rules first and then item rules for each item in turn.
            var rules = plugin.GetAnalysisRules().ToList();
            var reports = rules.OfType<IAnalysisRule<IDistributionGroup>>().Select(rule => rule.Execute(group, CancellationToken.None))
                .Concat(package.DistributionItems.SelectMany(item => rules.OfType<IAnalysisRule<IDistributionItem>>().Select(rule => rule.Execute(item, CancellationToken.None))));
            foreach (var report in reports.Where(report => report != null))
            {
                Console.WriteLine($"{report.Metadata.Code}: {string.Join(", ", report.Details.Items)}");
            }

            // Package Builder copies the items into the stage folder between the two build steps.
            plugin.BuildPreCopy(group, CancellationToken.None);
            foreach (var item in package.DistributionItems)
            {
                // A staging override, when set, takes the place of the destination path.
                var stagePath = mapper.GetTargetStagePath(stage, item.DestinationRelativePathStagingOverride ?? item.DestinationRelativePath);
                // Missing directories are created, and the copy overwrites an existing file.
                Directory.CreateDirectory(Path.GetDirectoryName(stagePath));
                File.Copy(item.SourceItem.AbsolutePath, stagePath, true);
                Console.WriteLine($"Staged {item.SourceItem.AbsolutePath} as {stagePath}");
            }

            plugin.BuildPostCopy(group, stage, CancellationToken.None);
            foreach (var file in package.PluginAddedFiles)
            {
                Console.WriteLine($"Added {file}");
            }
        }

        private static void Print(ISourceItem item, string indent)
        {
            // A null item prints the message once; the null-conditional below then gives an empty
            // list, so recursion stops.
            Console.WriteLine(item == null ? "No project item: LabVIEW NXG is not available." : $"{indent}{item.Name}{(item.IsVirtual ? " (virtual)" : string.Empty)}");
            foreach (var dependent in item?.DependentItems ?? Enumerable.Empty<ISourceItem>())
            {
                Print(dependent, indent + "  ");
            }
        }

        /// <summary>
        /// Pre-order: the item itself comes first, then each dependent's subtree, with no record of
        /// visited items.
        /// </summary>
        private static IEnumerable<ISourceItem> Flatten(ISourceItem item) =>
            new[] { item }.Concat(item.DependentItems.SelectMany(Flatten));
    }
}
