// Stand-in for NI Package Builder (the host program): the plugin contracts, target root directories and their mapper,
// the file system accessor and the analysis reports.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using Autofac;
using Autofac.Core;
using NationalInstruments.PackageBuilder.Engine.Models;
using NationalInstruments.PackageBuilder.Engine.Models.Dtos;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// A plugin of Package Builder, found through MEF.
    /// </summary>
    public interface IPlugin : IDisposable
    {
        string Name { get; }

        string ProductName { get; }

        IEnumerable<string> FileExtensions { get; }

        IEnumerable<TargetRootDirectory> TargetRootDirectories { get; }

        List<IConfigurationOption> DistributionConfigurationOptions { get; }

        void Initialize(IComponentContext context, ISourceRootDirectoryMapper sourceRootDirectoryMapper, ITargetRootDirectoryMapper targetRootDirectoryMapper, IFileSystemAccessor fileSystemAccessor, ISolutionProvider solutionProvider, ILogger logger, IPluginManager pluginManager);

        void PreDiscovery(CancellationToken token);

        void DiscoverDependencies(string path, ISourceItemCreator sourceItemCreator, CancellationToken token, out ISourceItem sourceItem);

        void PostDiscovery(CancellationToken token);

        IEnumerable<IAnalysisRule> GetAnalysisRules();

        void BuildPreCopy(IDistributionGroup distributionGroup, CancellationToken token);

        void BuildPostCopy(IDistributionGroup distributionGroup, string stageDirectoryFullPath, CancellationToken token);
    }

    /// <summary>
    /// An Autofac module of a plugin, found through MEF and registered in the host's container.
    /// </summary>
    public interface IPluginModule : IModule
    {
    }

    public interface IPluginDragDropService
    {
        bool CanDropSourceItem(IDistribution distribution, string destinationPath, ISourceItem droppedItem, out string failureReason);

        IEnumerable<IDistributionItem> FilterDrop(IDistribution distribution, IDistributionItem targetItem, IEnumerable<IDistributionItem> droppedItems, out IEnumerable<string> failureReasons);
    }

    public interface ICustomConfigurationOptionValueProvider
    {
        IEnumerable<Type> ConfigurationOptionValueDtoTypes { get; }

        IEnumerable<Type> ConfigurationOptionValueTypes { get; }

        CustomConfigurationOptionValueDto Convert(ICustomConfigurationOptionValue value);

        ICustomConfigurationOptionValue Convert(CustomConfigurationOptionValueDto valueDto);
    }

    public interface ISourceRootDirectoryMapper
    {
    }

    public interface ISolutionProvider
    {
    }

    public interface IPluginManager
    {
    }

    public sealed class CommandLineParameter
    {
    }

    public sealed class CompanyProduct
    {
    }

    /// <summary>
    /// A root directory that distribution paths start with, by its logical name.
    /// </summary>
    public class RootDirectory
    {
        public RootDirectory(string logicalName, string physicalPath)
        {
            LogicalName = logicalName;
            PhysicalPath = physicalPath;
        }

        public string LogicalName { get; }

        public string PhysicalPath { get; }
    }

    public interface ITargetRootDirectory
    {
        string LogicalName { get; }

        string NIPathName { get; }

        string PhysicalPath { get; }
    }

    /// <summary>
    /// A root directory on the target system that a package installs into.
    /// </summary>
    public class TargetRootDirectory : RootDirectory, ITargetRootDirectory
    {
        public TargetRootDirectory(string logicalName, string niPathName, string physicalPath, string tooltipHintPath, string suggestedPath)
            : base(logicalName, physicalPath)
        {
            NIPathName = niPathName;
            TooltipHintPath = tooltipHintPath;
            SuggestedPath = suggestedPath;
        }

        public string NIPathName { get; }

        public string TooltipHintPath { get; }

        public string SuggestedPath { get; }
    }

    public interface ITargetRootDirectoryMapper
    {
        /// <summary>
        /// Gets the target root directory that a destination relative path starts with, or null.
        /// </summary>
        ITargetRootDirectory GetRootDirectoryOfLogicalName(string destinationRelativePath);

        /// <summary>
        /// Gets where a destination relative path is staged under the stage directory.
        /// </summary>
        string GetTargetStagePath(string stageDirectoryFullPath, string destinationRelativePath);
    }

    /// <summary>
    /// Maps destination relative paths, which start with the logical name of a target root directory, to their roots
    /// and to the stage directory, where each root is a folder named after its logical name.
    /// </summary>
    public sealed class TargetRootDirectoryMapper : ITargetRootDirectoryMapper
    {
        private readonly List<ITargetRootDirectory> _rootDirectories = new List<ITargetRootDirectory>();

        /// <summary>
        /// Adds the target root directories of a plugin, once the plugin is initialized.
        /// </summary>
        public void AddRootDirectories(IEnumerable<ITargetRootDirectory> rootDirectories) => _rootDirectories.AddRange(rootDirectories);

        public ITargetRootDirectory GetRootDirectoryOfLogicalName(string destinationRelativePath)
        {
            return _rootDirectories.FirstOrDefault(root => GetFirstSegment(destinationRelativePath).PathEquals(root.LogicalName));
        }

        public string GetTargetStagePath(string stageDirectoryFullPath, string destinationRelativePath)
        {
            var root = GetFirstSegment(destinationRelativePath);
            var rest = destinationRelativePath.Substring(root.Length).TrimStart(NiLongPath.Separators);
            var parts = new[] { stageDirectoryFullPath, root.Trim('[', ']') }.Concat(rest.Split(NiLongPath.Separators, StringSplitOptions.RemoveEmptyEntries));
            return NiLongPath.Combine(parts.ToArray());
        }

        private static string GetFirstSegment(string path)
        {
            var index = path.IndexOfAny(NiLongPath.Separators);
            return index < 0 ? path : path.Substring(0, index);
        }
    }

    public interface IFileSystemAccessor
    {
        bool FileExists(string path);

        bool DirectoryExists(string path);

        void CopyDirectory(string sourceDirectory, string destinationDirectory);

        IEnumerable<string> GetFiles(string directory);

        IEnumerable<string> GetDirectories(string directory);
    }

    /// <summary>
    /// The file system, through System.IO.
    /// </summary>
    public sealed class FileSystemAccessor : IFileSystemAccessor
    {
        public bool FileExists(string path) => File.Exists(path);

        public bool DirectoryExists(string path) => Directory.Exists(path);

        public void CopyDirectory(string sourceDirectory, string destinationDirectory)
        {
            Directory.CreateDirectory(destinationDirectory);
            foreach (var file in Directory.GetFiles(sourceDirectory))
            {
                File.Copy(file, Path.Combine(destinationDirectory, Path.GetFileName(file)), true);
            }

            foreach (var directory in Directory.GetDirectories(sourceDirectory))
            {
                CopyDirectory(directory, Path.Combine(destinationDirectory, Path.GetFileName(directory)));
            }
        }

        public IEnumerable<string> GetFiles(string directory) => Directory.GetFiles(directory);

        public IEnumerable<string> GetDirectories(string directory) => Directory.GetDirectories(directory);
    }

    /// <summary>
    /// An analysis rule that the host runs before a build.
    /// </summary>
    public interface IAnalysisRule
    {
    }

    /// <summary>
    /// An analysis rule that the host runs on each <typeparamref name="T"/>: a distribution group or a distribution item.
    /// </summary>
    public interface IAnalysisRule<in T> : IAnalysisRule
    {
        IAnalysisReport Execute(T subject, CancellationToken token);
    }

    public interface IAnalysisReport
    {
        MessageMetadata Metadata { get; }

        LogDetails Details { get; }
    }

    public sealed class AnalysisReport : IAnalysisReport
    {
        public AnalysisReport(MessageMetadata metadata, LogDetails details)
        {
            Metadata = metadata;
            Details = details;
        }

        public MessageMetadata Metadata { get; }

        public LogDetails Details { get; }
    }

    /// <summary>
    /// Base of the host's observable objects.
    /// </summary>
    public abstract class NotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected bool SetProperty<T>(ref T field, T value, string propertyName)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }
    }
}
