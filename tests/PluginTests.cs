/*
 * Composes only the Plugin type through a MEF TypeCatalog and checks that it is the single IPlugin
 * export. It also checks the names it reports, its .lvproject extension and its one dialog option,
 * whose single value holds launcher content rooted at a LauncherRoot.
 */
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;
using NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model;
using Xunit;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Tests
{
    public class PluginTests
    {
        [Fact]
        public void PluginFoundThroughMefNamesItselfAndOffersThePublishExamplesOption()
        {
            // A catalog of just Plugin means Single fails if the plugin is not exported as IPlugin
            // or is exported more than once.
            using (var container = new CompositionContainer(new TypeCatalog(typeof(Plugin))))
            {
                var plugin = container.GetExportedValues<IPlugin>().Single();

                Assert.Equal("LabVIEW NXG Add-on Support", plugin.Name);
                Assert.Equal("LabVIEW NXG", plugin.ProductName);
                Assert.Equal(new[] { ".lvproject" }, plugin.FileExtensions);
                var option = Assert.Single(plugin.DistributionConfigurationOptions);
                Assert.Equal("Publish examples to LabVIEW NXG", option.Definition.Name);
                // The option names the plugin as its source.
                Assert.Equal(plugin.Name, option.Definition.Source);
                var value = Assert.IsAssignableFrom<ILauncherContentConfigurationOptionValue>(Assert.IsAssignableFrom<IDialogConfigurationOptionValues>(option.Value).Values.Single());
                Assert.IsType<LauncherRoot>(value.Value);
            }
        }
    }
}
