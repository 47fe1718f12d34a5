/*
 * Shared icon resources for list items: a default IconHelper plus folder-open, folder-closed and
 * warning images. Each is created once, when the class is first used, and the images are loaded
 * through LoadImage on the IconHelper type.
 */
using System.Windows.Media;
using NationalInstruments.PackageBuilder.Editor;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Design
{
    internal static class ListItemViewModelIcons
    {
        public static IconHelper DefaultIconHelper { get; } = new IconHelper();

        public static ImageSource ExpandedIcon { get; } = typeof(IconHelper).LoadImage(@"Resources/Images/IconsFromTechComm/Folder Open.ico");

        public static ImageSource CollapsedIcon { get; } = typeof(IconHelper).LoadImage(@"Resources/Images/IconsFromTechComm/Folder Closed.ico");

        public static ImageSource WarningIcon { get; } = typeof(IconHelper).LoadImage(@"Resources/Images/IconsFromTechComm/Warning.ico");
    }
}
