// Stand-in for NI Package Builder (the host program): source items found by discovery, the distribution model
// (group, distributions and packages, their items) and configuration options with their values.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A file or folder found by discovery; a virtual item is a folder of a project's tree that has no folder on disk.
    /// </summary>
    public interface ISourceItem
    {
        string AbsolutePath { get; }

        string Name { get; }

        bool IsVirtual { get; }

        bool IsDirectory { get; }

        bool IsMissing { get; }

        bool IsProxyForParentDirectory { get; set; }

        IEnumerable<ISourceItem> DependentItems { get; }

        IEnumerable<ISourceItem> ParentItems { get; }

        void AddDependentItem(ISourceItem item);
    }

    public interface ISourceItemCreator
    {
        ISourceItem GetOrCreateItemReference(string path, bool isVirtual);
    }

    public sealed class SourceItem : ISourceItem
    {
        private readonly List<ISourceItem> _dependentItems = new List<ISourceItem>();
        private readonly List<ISourceItem> _parentItems = new List<ISourceItem>();

        public SourceItem(string absolutePath, bool isVirtual)
        {
            AbsolutePath = absolutePath;
            IsVirtual = isVirtual;
        }

        public string AbsolutePath { get; }

        public string Name => NiLongPath.GetFileName(AbsolutePath);

        public bool IsVirtual { get; }

        public bool IsDirectory => IsVirtual || Directory.Exists(AbsolutePath);

        public bool IsMissing => !IsVirtual && !File.Exists(AbsolutePath) && !Directory.Exists(AbsolutePath);

        public bool IsProxyForParentDirectory { get; set; }

        public IEnumerable<ISourceItem> DependentItems => _dependentItems;

        public IEnumerable<ISourceItem> ParentItems => _parentItems;

        public void AddDependentItem(ISourceItem item)
        {
            _dependentItems.Add(item);
            ((SourceItem)item)._parentItems.Add(this);
        }
    }

    /// <summary>
    /// Hands out one source item per path.
    /// </summary>
    public sealed class SourceItemCreator : ISourceItemCreator
    {
        private readonly Dictionary<string, ISourceItem> _items = new Dictionary<string, ISourceItem>(StringComparer.OrdinalIgnoreCase);

        public ISourceItem GetOrCreateItemReference(string path, bool isVirtual)
        {
            if (!_items.TryGetValue(path, out var item))
            {
                item = new SourceItem(path, isVirtual);
                _items.Add(path, item);
            }

            return item;
        }
    }

    /// <summary>
    /// An item of a distribution: where it goes (a path that starts with a target root's logical name) and where it comes from.
    /// </summary>
    public interface IDistributionItem
    {
        string Name { get; }

        string DestinationRelativePath { get; }

        /// <summary>
        /// Where the build stages the item instead of <see cref="DestinationRelativePath"/>, if set.
        /// </summary>
        string DestinationRelativePathStagingOverride { get; set; }

        ISourceItem SourceItem { get; }

        IDistribution OwnerDistribution { get; }

        /// <summary>
        /// Whether the item's source is on disk.
        /// </summary>
        bool Connected { get; }
    }

    public interface IDistributionFileItem : IDistributionItem
    {
    }

    public interface IDistributionDirectoryItem : IDistributionItem
    {
    }

    public abstract class DistributionItem : IDistributionItem
    {
        protected DistributionItem(string destinationRelativePath, ISourceItem sourceItem)
        {
            DestinationRelativePath = destinationRelativePath;
            SourceItem = sourceItem;
        }

        public string Name => NiLongPath.GetFileName(DestinationRelativePath);

        public string DestinationRelativePath { get; }

        public string DestinationRelativePathStagingOverride { get; set; }

        public ISourceItem SourceItem { get; }

        public IDistribution OwnerDistribution { get; internal set; }

        public bool Connected => SourceItem != null && !SourceItem.IsMissing;
    }

    public sealed class DistributionFileItem : DistributionItem, IDistributionFileItem
    {
        public DistributionFileItem(string destinationRelativePath, ISourceItem sourceItem)
            : base(destinationRelativePath, sourceItem)
        {
        }
    }

    public sealed class DistributionDirectoryItem : DistributionItem, IDistributionDirectoryItem
    {
        public DistributionDirectoryItem(string destinationRelativePath)
            : base(destinationRelativePath, null)
        {
        }
    }

    public interface IDistribution
    {
        string Name { get; }

        IEnumerable<IDistributionItem> DistributionItems { get; }

        IEnumerable<IConfigurationOption> PluginConfigurationOptions { get; }

        /// <summary>
        /// Adds a file that a plugin wrote into the stage directory during the build.
        /// </summary>
        void AddPluginAddedFile(string path);
    }

    public interface IPackage : IDistribution
    {
        string PackageName { get; }

        string Version { get; }
    }

    public interface IDistributionGroup
    {
        IEnumerable<IDistribution> Distributions { get; }
    }

    public class Distribution : IDistribution
    {
        private readonly List<IDistributionItem> _items = new List<IDistributionItem>();
        private readonly List<string> _pluginAddedFiles = new List<string>();

        public Distribution(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public IEnumerable<IDistributionItem> DistributionItems => _items;

        public List<IConfigurationOption> PluginConfigurationOptions { get; } = new List<IConfigurationOption>();

        IEnumerable<IConfigurationOption> IDistribution.PluginConfigurationOptions => PluginConfigurationOptions;

        public IReadOnlyList<string> PluginAddedFiles => _pluginAddedFiles;

        public T Add<T>(T item)
            where T : DistributionItem
        {
            item.OwnerDistribution = this;
            _items.Add(item);
            return item;
        }

        public void AddPluginAddedFile(string path) => _pluginAddedFiles.Add(path);
    }

    public sealed class Package : Distribution, IPackage
    {
        public Package(string packageName, string version)
            : base(packageName)
        {
            PackageName = packageName;
            Version = version;
        }

        public string PackageName { get; }

        public string Version { get; }
    }

    public sealed class DistributionGroup : IDistributionGroup
    {
        public DistributionGroup(params IDistribution[] distributions)
        {
            Distributions = distributions;
        }

        public IEnumerable<IDistribution> Distributions { get; }
    }

    public interface IRequiredTargetMove
    {
    }

    public interface IConfigurationOptionValue
    {
        IConfigurationOptionValue Clone();

        object GetValue();

        void SetValue(object value);
    }

    /// <summary>
    /// A configuration option value of a plugin's own type, saved through the plugin's DTOs.
    /// </summary>
    public interface ICustomConfigurationOptionValue : IConfigurationOptionValue
    {
    }

    public abstract class CustomConfigurationOptionValue : ICustomConfigurationOptionValue
    {
        public abstract IConfigurationOptionValue Clone();

        public abstract object GetValue();

        public abstract void SetValue(object value);
    }

    /// <summary>
    /// The values of a configuration option.
    /// </summary>
    public interface IConfigurationOptionValues
    {
        IList<IConfigurationOptionValue> Values { get; }
    }

    /// <summary>
    /// The values of an option that a dialog edits.
    /// </summary>
    public interface IDialogConfigurationOptionValues : IConfigurationOptionValues
    {
        /// <summary>
        /// Shows the option's dialog for <paramref name="model"/>, the distribution being edited.
        /// </summary>
        Task ShowDialogAsync(object model);
    }

    public sealed class ConfigurationOptionDefinition
    {
        public ConfigurationOptionDefinition(string name, string source)
        {
            Name = name;
            Source = source;
        }

        public string Name { get; }

        /// <summary>
        /// The plugin that the option comes from.
        /// </summary>
        public string Source { get; }

        public bool HideForMultiSelect { get; set; }

        public string Description { get; set; }
    }

    public interface IConfigurationOption
    {
        ConfigurationOptionDefinition Definition { get; }

        IConfigurationOptionValues Value { get; }
    }

    public sealed class ConfigurationOption : IConfigurationOption
    {
        public ConfigurationOption(ConfigurationOptionDefinition definition, IConfigurationOptionValues value)
        {
            Definition = definition;
            Value = value;
        }

        public ConfigurationOptionDefinition Definition { get; }

        public IConfigurationOptionValues Value { get; }
    }
}

namespace NationalInstruments.PackageBuilder.Engine.Models.Dtos
{
    /// <summary>
    /// The saved form of a <see cref="ICustomConfigurationOptionValue"/>.
    /// </summary>
    [DataContract(IsReference = true, Name = "CustomConfigurationOptionValue")]
    public abstract class CustomConfigurationOptionValueDto
    {
    }
}

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    using NationalInstruments.PackageBuilder.Engine.Models;

    /// <summary>
    /// The values of an option that the editor shows with a button opening the option's dialog.
    /// </summary>
    public sealed class DialogConfigurationOptionValues : IDialogConfigurationOptionValues
    {
        private readonly Func<IList<IConfigurationOptionValue>, object, Task> _showDialogAsync;

        public DialogConfigurationOptionValues(IList<IConfigurationOptionValue> values, Func<IList<IConfigurationOptionValue>, object, Task> showDialogAsync)
        {
            Values = values;
            _showDialogAsync = showDialogAsync;
        }

        public IList<IConfigurationOptionValue> Values { get; }

        public Task ShowDialogAsync(object model) => _showDialogAsync(Values, model);
    }
}
