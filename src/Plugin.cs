namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using AutoMapper;
    using Autofac;
    using DistributionBuild;
    using Design;
    using Editor.ViewModels;
    using Engine;
    using Engine.Models;
    using Engine.Models.Dtos;
    using Model;
    using Model.Persistence;
    using Restricted.FeatureToggles;

    /// <summary>
    /// Main body of the plugin.
    /// </summary>
    [Export(typeof(IPlugin))]
    public sealed class Plugin : IPlugin, IPluginDragDropService, ICustomConfigurationOptionValueProvider
    {
        internal const string ProjectExtension = ".lvproject";
        internal const string PublishExamplesToNXGConfigurationOptionName = "Publish examples to LabVIEW NXG";
        internal const string VersionFolderPlaceholder = "%package-version%";

        internal static readonly Version PublishExampleMinimumSupportedVersion = new Version(5, 0);

        /// <summary>
        /// This is the only extension this plugin discovers.
        /// </summary>
        private readonly IEnumerable<string> _fileExtensions = new[] { ProjectExtension };
        private readonly IEnumerable<RootDirectory> _sourceRootDirectories = Enumerable.Empty<RootDirectory>();
        /// <summary>
        /// This is built lazily, so the feature toggle is read on first access to
        /// DistributionConfigurationOptions, not in the constructor.
        /// </summary>
        private readonly Lazy<List<IConfigurationOption>> _distributionConfigurationOptions;

        private Lazy<IPublishExamplesToNXGPresenter> _publishExamplesToNXGPresenterLazy;
        private Lazy<IRegistryLookup> _registryLookupLazy;
        private Lazy<IDiscovery> _discoveryLazy;
        private Lazy<ILabVIEWNXGApplication> _applicationLazy;

        public Plugin()
        {
            _distributionConfigurationOptions = new Lazy<List<IConfigurationOption>>(InitializeConfigurationOptions);
            // The mapper is created in the constructor, so both Convert overloads work even before
            // Initialize runs.
            CreateDtoMapper();
        }

        /// <summary>
        /// These lazy fields are assigned only in Initialize. Reading these properties earlier
        /// throws a NullReferenceException.
        /// </summary>
        private IPublishExamplesToNXGPresenter PublishExamplesToNXGPresenter => _publishExamplesToNXGPresenterLazy.Value;

        private IRegistryLookup RegistryLookup => _registryLookupLazy.Value;

        private IDiscovery Discovery => _discoveryLazy.Value;

        /// <summary>
        /// Gets the name of the plugin.
        /// </summary>
        /// <value>The name.</value>
        public string Name => LocalizedStrings.PluginName;

        /// <summary>
        /// Gets the name of the product for which the plugin is designed.
        /// </summary>
        /// <value>
        /// Name of the product which this plugin is designed to work (or an empty string, if such a product doesn't exist).
        /// </value>
        public string ProductName => LocalizedStrings.ProductName;

        /// <summary>
        /// Gets the extensions of filesystem items discoverable by this plugin.
        /// </summary>
        /// <value>The file extensions.</value>
        public IEnumerable<string> FileExtensions => _fileExtensions;

        /// <summary>
        /// Gets the custom file extensions of filesystem items which this plugin makes discoverable
        /// alongside either a completely different place (e.g. .aliases files) or a differently
        /// named file (e.g. Tags.custom, for Tags.txt).
        /// </summary>
        /// <value>The file extensions.</value>
        /// <remarks>
        /// The returned tuples are combinations of the custom extension and a format string, with
        /// the following placeholders supported:
        /// - unqualified name: the name of the dependency without the leading path or the .lvlib or
        /// .lvclass part.
        /// - name: the name of the dependency without the leading path
        /// - path: the path of the dependency without the leading path and the .lvlib or .lvclass part.
        /// - extension: the extension of the dependency.
        /// </remarks>
        public IEnumerable<Tuple<string, string>> FileExtensionsThatAreNotDiscoverable { get; } = Enumerable.Empty<Tuple<string, string>>();

        /// <summary>
        /// Gets the source root directories.
        /// </summary>
        /// <value>The source root directories.</value>
        public IEnumerable<RootDirectory> SourceRootDirectories => _sourceRootDirectories;

        /// <summary>
        /// Gets the target root directories.
        /// </summary>
        /// <value>The target root directories.</value>
        public IEnumerable<TargetRootDirectory> TargetRootDirectories { get; private set; }

        /// <summary>
        /// Gets the build summary.
        /// </summary>
        /// <returns>Entries for the build summary to show in the log after a completed build.</returns>
        public IEnumerable<LogEntryPayload> GetBuildSummary() => Enumerable.Empty<LogEntryPayload>();

        /// <summary>
        /// Gets the solution configuration options.
        /// </summary>
        /// <value>The solution configuration options.</value>
        public List<IConfigurationOption> SolutionConfigurationOptions { get; } = new List<IConfigurationOption>();

        /// <summary>
        /// Gets the source item configuration options.
        /// </summary>
        /// <value>The source item configuration options.</value>
        public List<IConfigurationOption> SourceItemConfigurationOptions { get; } = new List<IConfigurationOption>();

        /// <summary>
        /// Gets the distribution configuration options.
        /// </summary>
        /// <value>The distribution configuration options.</value>
        public List<IConfigurationOption> DistributionConfigurationOptions => _distributionConfigurationOptions.Value;

        /// <summary>
        /// Gets the distribution item configuration options.
        /// </summary>
        /// <value>The distribution item configuration options.</value>
        public List<IConfigurationOption> DistributionItemConfigurationOptions { get; } = new List<IConfigurationOption>();

        /// <summary>
        /// Gets the file system accessor.
        /// </summary>
        /// <value>The filesystem accessor.</value>
        public IFileSystemAccessor FileSystemAccessor { get; private set; }

        /// <summary>
        /// Gets the command line parameters.
        /// </summary>
        /// <value>Gets the collection of command line parameters</value>
        public IEnumerable<CommandLineParameter> CommandLineParameters => Enumerable.Empty<CommandLineParameter>();

        internal ITargetRootDirectoryMapper TargetRootDirectoryMapper { get; set; }

        private DragDropHelper DragDropHelper { get; set; }

        private ILogger Logger { get; set; }

        private IMapper DtoMapper { get; set; }

        private NXGBuilder Builder { get; set; }

        internal ILabVIEWNXGApplication Application => _applicationLazy.Value;

        /// <summary>
        /// Initializes the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="sourceRootDirectoryMapper">The source root directory mapper.</param>
        /// <param name="targetRootDirectoryMapper">The target root directory mapper.</param>
        /// <param name="fileSystemAccessor">The filesystem accessor.</param>
        /// <param name="solutionProvider">The solution provider.</param>
        /// <param name="logger">The logger isntance.</param>
        /// <param name="pluginManager">The plugin manager instance.</param>
        public void Initialize(IComponentContext context, ISourceRootDirectoryMapper sourceRootDirectoryMapper, ITargetRootDirectoryMapper targetRootDirectoryMapper, IFileSystemAccessor fileSystemAccessor, ISolutionProvider solutionProvider, ILogger logger, IPluginManager pluginManager)
        {
            FileSystemAccessor = fileSystemAccessor;
            Logger = logger;
            // Resolving Lazy wrappers defers construction of the application, discovery and
            // presenter until something uses them.
            _applicationLazy = context.Resolve<Lazy<ILabVIEWNXGApplication>>();
            _discoveryLazy = context.Resolve<Lazy<IDiscovery>>();
            _registryLookupLazy = context.Resolve<Lazy<IRegistryLookup>>();
            _publishExamplesToNXGPresenterLazy = context.Resolve<Lazy<IPublishExamplesToNXGPresenter>>();

            // Reading RegistryLookup forces the registry lookup to be created here. This must come
            // after _registryLookupLazy is assigned above.
            TargetRootDirectories = TargetRootDirectoryFactory.Create(RegistryLookup);
            // The same mapper instance is shared with DragDropHelper and the builder below.
            TargetRootDirectoryMapper = targetRootDirectoryMapper;

            DragDropHelper = new DragDropHelper(targetRootDirectoryMapper);

            var contentDefinitionPlacementStrategy = new ContentDefinitionPlacementStrategy(targetRootDirectoryMapper, logger);
            // Passing Application evaluates its lazy value, so the LabVIEW NXG application is
            // created during Initialize.
            Builder = new NXGBuilder(Logger, fileSystemAccessor, targetRootDirectoryMapper, Application, contentDefinitionPlacementStrategy);
        }

        /// <summary>
        /// Updates the distribution name.
        /// </summary>
        /// <param name="optionValues">The distribution option values of the distribution to be updated.</param>
        /// <param name="oldDistributionName">Old name of the distribution.</param>
        /// <param name="newDistributionName">New name of the distribution.</param>
        public void UpdateDistributionName(IList<IConfigurationOptionValue> optionValues, string oldDistributionName, string newDistributionName)
        {
        }

        /// <summary>
        /// Updates the architecture.
        /// </summary>
        /// <param name="optionValues">The distribution option values of the distribution which will be changed.</param>
        /// <param name="package">The package.</param>
        /// <param name="requiredMoves">Any moves required as a consequence of the target architecture change.</param>
        public void UpdateArchitecture(IList<IConfigurationOptionValue> optionValues, IPackage package, IEnumerable<IRequiredTargetMove> requiredMoves)
        {
        }

        /// <summary>
        /// Executed just before discovery.
        /// </summary>
        /// <param name="token">Cancellation token to enable the ability to cancel build.</param>
        public void PreDiscovery(CancellationToken token)
        {
            // This forwards to the shared discovery instance, which the container creates on first
            // use.
            Discovery.PreDiscovery(token);
        }

        /// <summary>
        /// Executed right after discovery is completed.
        /// </summary>
        /// <param name="token">Cancellation token to enable the ability to cancel build.</param>
        public void PostDiscovery(CancellationToken token)
        {
            Discovery.PostDiscovery(token);
        }

        /// <summary>
        /// Discovers the dependencies of an item.
        /// </summary>
        /// <param name="path">The path for which to discover dependencies.</param>
        /// <param name="sourceItemCreator">The object which knows how to create <see cref="SourceItemInfo"/>'s.</param>
        /// <param name="token">Cancellation token to enable the ability to cancel build.</param>
        /// <param name="sourceItem">The source item.</param>
        public void DiscoverDependencies(string path, ISourceItemCreator sourceItemCreator, CancellationToken token, out ISourceItem sourceItem)
        {
            Discovery.DiscoverDependencies(path, sourceItemCreator, token, out sourceItem);
        }

        /// <summary>
        /// Gets the default path exclusions.
        /// </summary>
        /// <value>The default path exclusions.</value>
        public IEnumerable<string> DefaultPathExclusions => Enumerable.Empty<string>();

        /// <summary>
        /// Gets the default company product exclusions.
        /// </summary>
        /// <value>The default company product exclusions.</value>
        public IEnumerable<CompanyProduct> DefaultCompanyProductExclusions => Enumerable.Empty<CompanyProduct>();

        /// <summary>
        /// Gets the default protected directories.
        /// </summary>
        /// <returns>Collection containing default protected directories.</returns>
        public IEnumerable<string> GetDefaultProtectedDirectories()
        {
            return Enumerable.Empty<string>();
        }

        /// <summary>
        /// Gets the analysis rules.
        /// </summary>
        /// <returns>Collection containing IAnalysisRule instances</returns>
        public IEnumerable<IAnalysisRule> GetAnalysisRules()
        {
            // A new list is returned on each call, so callers may modify it without affecting
            // later calls.
            return new List<IAnalysisRule>
            {
                new ProjectLinkDetectionRule(),
                new ProjectMissingChildDetectionRule()
            };
        }

        /// <summary>
        /// Executes after build of all distributions is completed but before files get copied to disk.
        /// </summary>
        /// <param name="distributionGroup">The distribution group.</param>
        /// <param name="token">Cancellation token to enable the ability to cancel build.</param>
        public void BuildPreCopy(IDistributionGroup distributionGroup, CancellationToken token)
        {
            // This depends on Initialize having created Builder. Calling it before Initialize
            // throws a NullReferenceException.
            Builder.BuildPreCopy(distributionGroup, token);
        }

        /// <summary>
        /// Executes after build of all distributions is completed and all files are copied to disk.
        /// </summary>
        /// <param name="distributionGroup">The distribution group.</param>
        /// <param name="stageDirectoryFullPath">The directory staged by Package Builder during the build. This is not a final build output directory.</param>
        /// <param name="token">Cancellation token to enable the ability to cancel build.</param>
        public void BuildPostCopy(IDistributionGroup distributionGroup, string stageDirectoryFullPath, CancellationToken token)
        {
            Builder.BuildPostCopy(distributionGroup, stageDirectoryFullPath, token);
        }

        /// <summary>
        /// Raised when the user has changed dialog options or has selected them to the current option values.
        /// Changes in run-time values may change the configuration option (e.g. by disabling an option and/or
        /// adding new options besides the dialog option one).
        /// This can happen in different situations, like when a configuration option value is changed or
        /// newly created configuration option value is being selected. In these situations this function will
        /// be raised right before and after such modification takes place.
        /// If in these cases the process cannot be simply made by using the configuration option API then
        /// this event is the entitled one to take care of this run-time modification.
        /// </summary>
        /// <param name="dialogOptionValues">The dialog option values that triggered the internal change.</param>
        public void SolutionConfigurationOptionsChanged(IDialogConfigurationOptionValues dialogOptionValues)
        {
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // The field is null when Initialize never ran. Checking IsValueCreated avoids creating
            // the application only to dispose of it.
            if (_applicationLazy?.IsValueCreated == true)
            {
                Application?.Dispose();
            }
        }

        /// <summary>
        /// Determines whether a dragged <see cref="ISourceItem" /> can be dropped within a
        /// <see paramref="destinationPath" />.
        /// </summary>
        /// <param name="distribution">The distribution.</param>
        /// <param name="destinationPath">The destination path.</param>
        /// <param name="droppedItem">The dragged item.</param>
        /// <param name="failureReason">
        /// The human-readable localized reason the drop is not allowed if it cannot be performed.
        /// </param>
        /// <returns>
        /// <c>true</c> if the item can be dropped into the distribution; otherwise, <c>false</c>.
        /// </returns>
        public bool CanDropSourceItem(IDistribution distribution, string destinationPath, ISourceItem droppedItem, out string failureReason)
        {
            return DragDropHelper.CanDropSourceItem(distribution, destinationPath, droppedItem, out failureReason);
        }

        /// <summary>
        /// Filters distribution items dragged within a distribution.
        /// </summary>
        /// <param name="distribution">The distribution.</param>
        /// <param name="targetItem">The target item.</param>
        /// <param name="droppedItems">The distribution items which are dragged.</param>
        /// <param name="failureReasons">
        /// The human-readable, localized reason the each distribution item cannot be dropped.
        /// </param>
        /// <returns>
        /// Filtered distribution items which could be dragged within a distribution.
        /// </returns>
        public IEnumerable<IDistributionItem> FilterDrop(IDistribution distribution, IDistributionItem targetItem, IEnumerable<IDistributionItem> droppedItems, out IEnumerable<string> failureReasons)
        {
            return DragDropHelper.FilterDrop(distribution, targetItem, droppedItems, out failureReasons);
        }

        /// <summary>
        /// Any type listed here must also be handled by Convert. Otherwise a value of that type
        /// throws when converted.
        /// </summary>
        public IEnumerable<Type> ConfigurationOptionValueDtoTypes
        {
            get
            {
                yield return typeof(LauncherContentConfigurationOptionValueDto);
            }
        }

        public IEnumerable<Type> ConfigurationOptionValueTypes
        {
            get
            {
                yield return typeof(LauncherContentConfigurationOptionValue);
            }
        }

        public CustomConfigurationOptionValueDto Convert(ICustomConfigurationOptionValue value)
        {
            // Only launcher content values are supported. Any other type, including null, falls to
            // the default case and throws ArgumentException.
            switch (value)
            {
                case ILauncherContentConfigurationOptionValue modelValue:
                    return DtoMapper.Map<CustomConfigurationOptionValueDto>(modelValue);
                default:
                    throw new ArgumentException("The argument value has an unsupported type");
            }
        }

        public ICustomConfigurationOptionValue Convert(CustomConfigurationOptionValueDto valueDto)
        {
            // As above, null or any other DTO type throws ArgumentException.
            switch (valueDto)
            {
                case LauncherContentConfigurationOptionValueDto launcherContentConfigurationOptionValueDto:
                    return DtoMapper.Map<ICustomConfigurationOptionValue>(launcherContentConfigurationOptionValueDto);
                default:
                    throw new ArgumentException("The argument valueDto has an unsupported type");
            }
        }

        private void CreateDtoMapper()
        {
            // This configuration is built once per plugin instance and holds only
            // DtoMappingProfile.
            var pluginMappings = new MapperConfiguration(c =>
            {
                c.AddProfile(new DtoMappingProfile());
            });

            DtoMapper = pluginMappings.CreateMapper();
        }

        private List<IConfigurationOption> InitializeConfigurationOptions()
        {
            // With the toggle off, distributions get no plugin options, and
            // GetUserDefinedLauncherTree returns null.
            if (NXGFeatureToggles.IsPublishExamplesToNxgEnabled)
            {
                // The definition's name and source are the two strings
                // IsPublishExamplesToNXGConfigurationOption uses to find this option again.
                // Changing either one breaks that lookup.
                return new List<IConfigurationOption>()
                {
                    new ConfigurationOption(new ConfigurationOptionDefinition(PublishExamplesToNXGConfigurationOptionName, LocalizedStrings.PluginName)
                    {
                        HideForMultiSelect = true,
                        Description = LocalizedStrings.PublishExamplesToNXGConfigurationOptionDescription
                    }, new DialogConfigurationOptionValues(CreateDefaultValues(), ShowPublishExamplesToNXGDialogAsync))
                };
            }

            return new List<IConfigurationOption>();
        }

        private static IList<IConfigurationOptionValue> CreateDefaultValues()
        {
            // There is exactly one value, at index 0, which the dialog callback and
            // GetUserDefinedLauncherTree both read.
            return new List<IConfigurationOptionValue>()
            {
                new LauncherContentConfigurationOptionValue(new LauncherRoot())
            };
        }

        private Task ShowPublishExamplesToNXGDialogAsync(IList<IConfigurationOptionValue> values, object model)
        {
            // These casts require the model to be an IDistribution and the first value to be
            // launcher content. Otherwise they throw InvalidCastException.
            var distribution = (IDistribution)model;
            var dialogValues = (ILauncherContentConfigurationOptionValue)values[0];
            // The presenter call runs synchronously, so the returned task has always already
            // completed.
            PublishExamplesToNXGPresenter.ShowPublishExamplesToNXGDialog(dialogValues, distribution);

            return Task.CompletedTask;
        }
    }
}
