/*
 * Test fixture that gives each test an Autofac container and an initialized Plugin, set up on a
 * fresh temporary folder. Earlier NXG installs are removed before each host starts. Installs made
 * in the constructor's callback happen before the plugin initializes, so it sees them. Test
 * parallelization is off for the whole assembly because installs and the registry folder are
 * shared by the process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autofac;
using LabVIEWNXG.StandIn;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;
using NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Design;
using NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Tests
{
    /// <summary>
    /// Does Package Builder's part for a test: registers what <see cref="NxgPluginModule"/> registers, with COM's activation
    /// of the stand-in NXG, and initializes the <see cref="Plugin"/>. The dialog window and its presenter, which names the
    /// window's factory, can't load without WPF: a presenter that records its calls takes their place. The registry is a
    /// folder in the test run's output, emptied for each host.
    /// </summary>
    internal sealed class PluginHost : IDisposable
    {
        /// <summary>
        /// Runs once per process: it deletes and recreates the "registry" folder in the output
        /// directory and points Mono's MONO_REGISTRY_PATH at it, so registry keys written by the
        /// installs go there.
        /// </summary>
        static PluginHost()
        {
            var registryFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "registry");
            if (Directory.Exists(registryFolder))
            {
                Directory.Delete(registryFolder, true);
            }

            Directory.CreateDirectory(registryFolder);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", registryFolder);
        }

        public PluginHost(Action<PluginHost> install = null)
        {
            // Earlier hosts' installs are removed before the folder exists, so that the callback
            // can install into Folder.
            NxgInstaller.UninstallAll();
            Folder = CreateTemporaryFolder();
            // Runs before the container is built and before Plugin.Initialize, so any installation
            // the callback makes is in place when the plugin first looks.
            install?.Invoke(this);

            var builder = new ContainerBuilder();
            builder.RegisterType<RegistryLookup>().As<IRegistryLookup>().SingleInstance();
            builder.RegisterType<Discovery>().As<IDiscovery>().SingleInstance();
            builder.RegisterType<LabVIEWNXGApplication>().As<ILabVIEWNXGApplication>().SingleInstance();
            builder.RegisterType<NxgComInterop>().As<IComInterop>().SingleInstance();
            // A new provider is made for each resolve; tests resolve its Factory delegate and pass
            // a version.
            builder.RegisterType<LauncherContentProvider>().As<ILauncherContentProvider>().InstancePerDependency();
            // The host's own instances are registered, so tests can inspect the presenter's calls,
            // the logger's messages and the mapper's paths.
            builder.RegisterInstance(Presenter).As<IPublishExamplesToNXGPresenter>();
            builder.RegisterInstance(Logger).As<ILogger>();
            builder.RegisterInstance(FileSystemAccessor).As<IFileSystemAccessor>();
            builder.RegisterInstance(Mapper).As<ITargetRootDirectoryMapper>();
            Container = builder.Build();

            Plugin = new Plugin();
            Plugin.Initialize(Container, null, Mapper, FileSystemAccessor, null, Logger, null);
            // Adds the plugin's Addons roots to the mapper, so destination paths that start with
            // their logical names resolve to stage paths.
            Mapper.AddRootDirectories(Plugin.TargetRootDirectories);
        }

        public string Folder { get; }

        public Logger Logger { get; } = new Logger();

        public FileSystemAccessor FileSystemAccessor { get; } = new FileSystemAccessor();

        public TargetRootDirectoryMapper Mapper { get; } = new TargetRootDirectoryMapper();

        public IContainer Container { get; }

        public RecordingPresenter Presenter { get; } = new RecordingPresenter();

        public Plugin Plugin { get; }

        /// <summary>
        /// Installs LabVIEW NXG <paramref name="version"/> under the host's folder.
        /// </summary>
        public string InstallNxg(string version)
        {
            var installPath = Path.Combine(Folder, "LabVIEW NXG " + version);
            NxgInstaller.Install(new Version(version), installPath, Path.Combine(installPath, "NIPath"));
            return installPath;
        }

        /// <summary>
        /// Writes <paramref name="text"/> to <paramref name="relativePath"/> under the host's folder.
        /// </summary>
        public string WriteFile(string relativePath, string text = "")
        {
            var path = Path.Combine(Folder, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// True when any logged message carries the given metadata.
        /// </summary>
        public bool Logged(MessageMetadata metadata) => Logger.Messages.Any(message => message.Metadata == metadata);

        /// <summary>
        /// Disposes the plugin before the container it was initialized with, then deletes the
        /// temporary folder and all it holds.
        /// </summary>
        public void Dispose()
        {
            Plugin.Dispose();
            Container.Dispose();
            Directory.Delete(Folder, true);
        }

        /// <summary>
        /// Records each dialog request, in call order, instead of showing a window.
        /// </summary>
        internal sealed class RecordingPresenter : IPublishExamplesToNXGPresenter
        {
            public List<(ILauncherContentConfigurationOptionValue Value, IDistribution Distribution)> Calls { get; } = new List<(ILauncherContentConfigurationOptionValue, IDistribution)>();

            public void ShowPublishExamplesToNXGDialog(ILauncherContentConfigurationOptionValue launcherContentConfigurationOptionValue, IDistribution distribution)
            {
                Calls.Add((launcherContentConfigurationOptionValue, distribution));
            }
        }

        private static string CreateTemporaryFolder()
        {
            // The "N" format gives a Guid without hyphens, so every host gets its own folder under
            // the temp path.
            var folder = Path.Combine(Path.GetTempPath(), "nxg-plugin-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
