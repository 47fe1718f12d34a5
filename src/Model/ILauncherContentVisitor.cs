using NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Design;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model
{
    /// <summary>
    /// An interface used to traverse the content definition tree and process different content types
    /// differently.
    /// </summary>
    internal interface ILauncherContentVisitor
    {
        /// <summary>
        /// Overloads are chosen by compile-time type, so passing something typed as
        /// ILauncherContent always calls this overload, whatever its runtime type.
        /// </summary>
        void Visit(ILauncherContent content);
        void Visit(ILauncherRoot root);
        void Visit(ILauncherPage page);
        void Visit(ILauncherSubpage subpage);
        void Visit(ILauncherCategory category);
        void Visit(ILauncherLeaf leaf);
    }
}
