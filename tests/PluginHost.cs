using System;
using System.IO;
using System.Linq;
using Autofac;
using LabVIEWNXG.StandIn;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Design;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Tests
{
    /// <summary>
    /// Does Package Builder's part for a test: registers what <see cref="NxgPluginModule"/> registers but the dialog window,
    /// with COM's activation of the stand-in NXG, and initializes the <see cref="Plugin"/>. The registry is a fresh folder of
    /// the test run, emptied for each host.
    /// </summary>
    internal sealed class PluginHost : IDisposable
    {
        static PluginHost()
        {
            RegistryFolder = CreateTemporaryFolder();
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", RegistryFolder);
        }

        public PluginHost(Action<PluginHost> install = null)
        {
            NxgInstaller.UninstallAll();
            Folder = CreateTemporaryFolder();
            install?.Invoke(this);

            var builder = new ContainerBuilder();
            builder.RegisterType<RegistryLookup>().As<IRegistryLookup>().SingleInstance();
            builder.RegisterType<Discovery>().As<IDiscovery>().SingleInstance();
            builder.RegisterType<LabVIEWNXGApplication>().As<ILabVIEWNXGApplication>().SingleInstance();
            builder.RegisterType<NxgComInterop>().As<IComInterop>().SingleInstance();
            builder.RegisterType<LauncherContentProvider>().As<ILauncherContentProvider>().InstancePerDependency();
            builder.RegisterInstance(Logger).As<ILogger>();
            builder.RegisterInstance(FileSystemAccessor).As<IFileSystemAccessor>();
            builder.RegisterInstance(Mapper).As<ITargetRootDirectoryMapper>();
            Container = builder.Build();

            Plugin = new Plugin();
            Plugin.Initialize(Container, null, Mapper, FileSystemAccessor, null, Logger, null);
            Mapper.AddRootDirectories(Plugin.TargetRootDirectories);
        }

        public static string RegistryFolder { get; }

        public string Folder { get; }

        public Logger Logger { get; } = new Logger();

        public FileSystemAccessor FileSystemAccessor { get; } = new FileSystemAccessor();

        public TargetRootDirectoryMapper Mapper { get; } = new TargetRootDirectoryMapper();

        public IContainer Container { get; }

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

        public bool Logged(MessageMetadata metadata) => Logger.Messages.Any(message => message.Metadata == metadata);

        public void Dispose()
        {
            Plugin.Dispose();
            Container.Dispose();
            Directory.Delete(Folder, true);
        }

        private static string CreateTemporaryFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "nxg-plugin-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
