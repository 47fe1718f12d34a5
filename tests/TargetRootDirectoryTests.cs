/*
 * Installs NXG 3.0, 5.0, 5.1 and 6.0 with different paths present or absent and checks which
 * installations get an Addons target root. Only 5.0 and 5.1, version 4 or later with an NI path,
 * are expected to get a root.
 */
using System;
using System.IO;
using System.Linq;
using LabVIEWNXG.StandIn;
using NationalInstruments.PackageBuilder.Engine;
using Xunit;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Tests
{
    public class TargetRootDirectoryTests
    {
        [Fact]
        public void OneAddonsRootPerInstallationFromVersion4WithAnNIPath()
        {
            string path50 = null;
            using (var host = new PluginHost(h =>
            {
                // Below version 4, so no root is expected.
                NxgInstaller.Install(new Version(3, 0), Path.Combine(h.Folder, "3.0"), Path.Combine(h.Folder, "3.0 NI"));
                path50 = Path.Combine(h.Folder, "5.0");
                NxgInstaller.Install(new Version(5, 0), path50, Path.Combine(h.Folder, "5.0 NI"));
                // No install path; the expected root falls back to the Program Files folder for
                // 5.1.
                NxgInstaller.Install(new Version(5, 1), null, Path.Combine(h.Folder, "5.1 NI"));
                // No NI path, so no root is expected despite a 6.0 version.
                NxgInstaller.Install(new Version(6, 0), Path.Combine(h.Folder, "6.0"), null);
            }))
            {
                // Sorted by logical name so the comparisons do not depend on the plugin's order.
                var roots = host.Plugin.TargetRootDirectories.OrderBy(root => root.LogicalName).ToList();

                Assert.Equal(new[] { "[LabVIEW NXG 5.0 Addons]", "[LabVIEW NXG 5.1 Addons]" }, roots.Select(root => root.LogicalName));
                Assert.True(roots[0].PhysicalPath.PathEquals(Path.Combine(path50, "Addons")));
                Assert.True(roots[1].PhysicalPath.PathEquals(@"C:\Program Files\National Instruments\LabVIEW NXG 5.1\Addons"));
                Assert.Equal(new[] { new Version(5, 0), new Version(5, 1) }, roots.Cast<IAddonsTargetRootDirectory>().Select(root => root.ProductVersion));
            }
        }
    }
}
