namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG
{
    using System.Collections.Generic;
    using System.Linq;
    using Engine;
    using Engine.Models;
    using Model;
    using static Verifier;

    /// <summary>
    /// Class providing extension methods for working with <see cref="IDistribution"/> instances.
    /// </summary>
    internal static class NXGDistributionExtensions
    {
        /// <summary>
        /// Gets the user-defined Go To tree from the <see cref="IDistribution" />.
        /// </summary>
        /// <param name="distribution">Distribution to retrieve data from.</param>
        /// <returns>The user-defined Go To tree.</returns>
        public static ILauncherContent GetUserDefinedLauncherTree(this IDistribution distribution)
        {
            // A null distribution is rejected here, before the extension method below dereferences
            // it.
            VerifyArgumentIsNotNull(distribution, nameof(distribution));

            // The method returns null rather than throwing if the option is absent, its value is
            // not a dialog value, or the first value is not launcher content. Values[0] expects at
            // least one entry. Plugin's default list always holds exactly one.
            return ((GetPublishExamplesToNXGConfigurationOption(distribution)?.Value as IDialogConfigurationOptionValues)?.Values[0] as ILauncherContentConfigurationOptionValue)?.Value;
        }

        /// <summary>
        /// Gets the Publish Examples to NXG configuration option from the distribution options.
        /// </summary>
        /// <param name="distribution">Distribution to retrieve data from.</param>
        /// <returns>Publish Examples to NXG configuration option.</returns>
        private static IConfigurationOption GetPublishExamplesToNXGConfigurationOption(this IDistribution distribution)
        {
            return distribution.PluginConfigurationOptions.FirstOrDefault(IsPublishExamplesToNXGConfigurationOption);
        }

        /// <summary>
        /// Determines whether the specified configuration option is the Publish Examples to NXG.
        /// </summary>
        /// <param name="option">Option to check against.</param>
        /// <returns>
        ///   <see langword="true" /> if the specified option is the Publish Examples to NXG; otherwise,
        ///   <see langword="false" />.
        /// </returns>
        private static bool IsPublishExamplesToNXGConfigurationOption(IConfigurationOption option)
        {
            // Both the source and the name must match. This way, an option with the same name from
            // another plugin is never picked up.
            return option.Definition.Source == LocalizedStrings.PluginName && option.Definition.Name == Plugin.PublishExamplesToNXGConfigurationOptionName;
        }

        /// <summary>
        /// Gets the first <see cref="IAddonsTargetRootDirectory" /> of <see cref="IDistributionItem" />s which contain
        /// files.
        /// </summary>
        /// <param name="distribution">The distribution.</param>
        /// <param name="targetRootDirectoryMapper">Target root directory mapper.</param>
        /// <returns>
        /// The first <see cref="IAddonsTargetRootDirectory" /> of <see cref="IDistributionItem" />s which contain files.
        /// </returns>
        public static (IAddonsTargetRootDirectory, IEnumerable<IDistributionItem>) GetFirstAddonsTargetRootDirectoryWithFiles(this IDistribution distribution, ITargetRootDirectoryMapper targetRootDirectoryMapper)
        {
            // Items are grouped by the root directory their destination path maps to. Groups are
            // visited in the order of their first item, so the first match depends on item order.
            foreach (var targetRootDirectoryAndItsDistributionItems in distribution.DistributionItems.GroupBy(item => targetRootDirectoryMapper.GetRootDirectoryOfLogicalName(item.DestinationRelativePath)))
            {
                if (targetRootDirectoryAndItsDistributionItems.Key is IAddonsTargetRootDirectory addonsTargetRootDirectory)
                {
                    // Directory items are skipped. A root that holds only directories is passed
                    // over, and the search moves on to the next group.
                    var files = targetRootDirectoryAndItsDistributionItems.Where(item => !(item is IDistributionDirectoryItem));
                    if (files.Any())
                    {
                        // The returned sequence is lazy and re-runs the filter over the group each
                        // time it is enumerated.
                        return (addonsTargetRootDirectory, files);
                    }
                }
            }

            // Both elements are null when no addons root holds a file, which includes an empty
            // distribution.
            return (null, null);
        }
    }
}
