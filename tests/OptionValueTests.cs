/*
 * Round-trips a launcher tree through the plugin's DTO conversion and a DataContractSerializer,
 * then checks that the loaded tree is equal to the original but a separate object.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using NationalInstruments.PackageBuilder.Engine.Models.Dtos;
using NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model;
using Xunit;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Tests
{
    public class OptionValueTests
    {
        [Fact]
        public void OptionValueIsSavedAndLoadedThroughItsDtos()
        {
            var root = new LauncherRoot();
            var page = new LauncherPage(Guid.NewGuid()) { DisplayName = "Learning" };
            var subpage = new LauncherSubpage(Guid.NewGuid()) { Description = "Examples of the add-on" };
            var category = new LauncherCategory(Guid.NewGuid()) { DisplayName = "Mine", Description = "My examples", UserCreated = true };
            var leaf = new LauncherLeaf(Guid.NewGuid()) { UserCreated = true, DestinationRelativePath = "[LabVIEW NXG 5.0 Addons]/Examples/Project.lvproject" };
            category.Children.Add(leaf);
            subpage.Children.Add(category);
            page.Children.Add(subpage);
            root.Children.Add(page);
            var plugin = new Plugin();

            var dto = plugin.Convert(new LauncherContentConfigurationOptionValue(root));
            // The serializer is declared for the base DTO type, so it needs the plugin's
            // ConfigurationOptionValueDtoTypes as known types to write and read the concrete DTO.
            var serializer = new DataContractSerializer(typeof(CustomConfigurationOptionValueDto), plugin.ConfigurationOptionValueDtoTypes);
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, dto);
                // Rewinds the stream so that ReadObject starts at the beginning of what
                // WriteObject wrote.
                stream.Position = 0;
                dto = (CustomConfigurationOptionValueDto)serializer.ReadObject(stream);
            }

            var loaded = Assert.IsType<LauncherContentConfigurationOptionValue>(plugin.Convert(dto));
            Assert.Equal(root, loaded.Value);
            // Equal by value but not the same instance, so the tree really was rebuilt from the
            // DTO.
            Assert.NotSame(root, loaded.Value);
        }
    }
}
