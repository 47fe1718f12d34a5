/*
 * View model for a launcher page; it keeps every base default, so it cannot be edited, removed or
 * dragged, and it refuses all drops.
 */
using NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Design
{
    internal sealed class LauncherPageViewModel : LauncherContentViewModel
    {
        public LauncherPageViewModel(ILauncherPage launcherContent)
            : base(launcherContent)
        {
        }
    }
}
