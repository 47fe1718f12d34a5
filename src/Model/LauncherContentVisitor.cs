namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model
{
    /// <summary>
    /// The LauncherContent Visitor base class.
    /// </summary>
    /// <seealso cref="ILauncherContentVisitor" />
    internal class LauncherContentVisitor : ILauncherContentVisitor
    {
        #region ILauncherContentVisitor

        /// <summary>
        /// Visits the specified ILauncherContent.
        /// </summary>
        /// <param name="content">The content parameter.</param>
        public virtual void Visit(ILauncherContent content)
        {
        }

        /// <summary>
        /// Visits the specified ILauncherRoot.
        /// </summary>
        /// <param name="root">The root parameter.</param>
        public virtual void Visit(ILauncherRoot root)
        {
        }

        /// <summary>
        /// Visits the specified ILauncherPage.
        /// </summary>
        /// <param name="page">The page parameter.</param>
        public virtual void Visit(ILauncherPage page)
        {
        }

        /// <summary>
        /// Visits the specified ILauncherSubpage.
        /// </summary>
        /// <param name="subpage">The subpage parameter.</param>
        public virtual void Visit(ILauncherSubpage subpage)
        {
        }

        /// <summary>
        /// Visits the specified ILauncherCategory.
        /// </summary>
        /// <param name="category">The category parameter.</param>
        public virtual void Visit(ILauncherCategory category)
        {
        }

        /// <summary>
        /// Visits the specified ILauncherLeaf.
        /// </summary>
        /// <param name="leaf">The leaf parameter.</param>
        public virtual void Visit(ILauncherLeaf leaf)
        {
        }
        #endregion ILauncherContentVisitor
    }
}
