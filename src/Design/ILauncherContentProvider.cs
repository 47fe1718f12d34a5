/*
 * Declares one source that supplies the launcher content tree, returned as its root content item.
 */
using NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Design
{
    internal interface ILauncherContentProvider
    {
        ILauncherContent FetchNxgLauncherContent();
    }
}
