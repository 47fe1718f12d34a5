/*
 * Declares the feature toggle that controls publishing example and template projects to NXG. It is
 * exposed under the Package Builder NXG Plugin category at release readiness, with a cached value
 * for reading whether it is enabled.
 */
using NationalInstruments.Core;
using NationalInstruments.FeatureToggles;

namespace NationalInstruments.Restricted.FeatureToggles
{
    [ExportFeatureToggles]
    [ExposeFeatureToggle(
        PackageBuilderNXGPluginCategory,
        PublishExamplesToNxgDescription,
        PublishExamplesToNxg,
        CodeReadiness.Release)]
    public class NXGFeatureToggles : FeatureTogglesProvider<NXGFeatureToggles>
    {
        private const string FeaturePrefix = "NI.PackageBuilder.NXG.FeatureToggles.";
        private const string PackageBuilderNXGPluginCategory = "Package Builder NXG Plugin";
        private const string PublishExamplesToNxgDescription = "Publish example and template projects to LabVIEW NXG.";

        /// <summary>
        /// The full toggle name is the prefix plus the constant's own name:
        /// "NI.PackageBuilder.NXG.FeatureToggles.PublishExamplesToNxg".
        /// </summary>
        public const string PublishExamplesToNxg = FeaturePrefix + nameof(PublishExamplesToNxg);
        /// <summary>
        /// The cache is created once, in the static initializer, and IsPublishExamplesToNxgEnabled
        /// reads from it.
        /// </summary>
        private static readonly FeatureToggleValueCache _publishExamplesToNxgFeatureToggle = CreateFeatureToggleValueCache(PublishExamplesToNxg);

        public static bool IsPublishExamplesToNxgEnabled => _publishExamplesToNxgFeatureToggle.IsEnabled;
    }
}
