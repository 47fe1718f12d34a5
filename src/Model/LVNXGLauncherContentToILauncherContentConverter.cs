/*
 * Builds an ILauncherContent tree that mirrors an ILVNXGLauncherContent tree node for node. The
 * public static Convert checks its argument, creates a fresh converter and runs the private
 * generic Convert. That method picks the concrete node type, copies the display name and
 * description, clears UserCreated and converts each child. Children go back through the static
 * Convert, so every node gets its own converter and its own Result, and a child never overwrites
 * its parent's Result.
 */
using NationalInstruments.NIProduct.Integration.Interfaces;
using NationalInstruments.PackageBuilder.Engine;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model
{
    /// <summary>
    /// The ILVNXGLauncherContent -> ILauncherContent converter.
    /// </summary>
    internal class LVNXGLauncherContentToILauncherContentConverter
    {
        #region Properties
        /// <summary>
        /// Gets or sets the result.
        /// </summary>
        /// <value>The result.</value>
        private ILauncherContent Result { get; set; }
        #endregion Properties

        #region Public
        /// <summary>
        /// Converts the specified ILVNXGLauncherContent.
        /// </summary>
        /// <param name="content">The content argument.</param>
        /// <returns>An ILauncherContent element or subtype.</returns>
        public static ILauncherContent Convert(ILVNXGLauncherContent content)
        {
            Verifier.VerifyArgumentIsNotNull(content, nameof(content));

            var converter = new LVNXGLauncherContentToILauncherContentConverter();
            converter.Convert(content);
            return converter.Result;
        }
        #endregion Public

        #region Private
        /// <summary>
        /// Converts the specified ILVNXGLauncherContent.
        /// </summary>
        /// <param name="content">The content argument.</param>
        private void Convert<T>(T content)
            where T: ILVNXGLauncherContent
        {
            // Cases are tested in order, so content that matches more than one interface gets the
            // first type listed.
            switch (content)
            {
                case ILVNXGLauncherPage page:
                    Result = new LauncherPage(page.Identifier);
                    break;
                case ILVNXGLauncherSubpage subpage:
                    Result = new LauncherSubpage(subpage.Identifier);
                    break;
                case ILVNXGLauncherCategoryItem categoryItem:
                    Result = new LauncherCategory(categoryItem.Identifier);
                    break;
                case ILVNXGLauncherLeafItem leafItem:
                    Result = new LauncherLeaf(leafItem.Identifier)
                    {
                        DestinationRelativePath = null // Will be resolved later on when certain product NI_GUIDs are set.
                    };
                    break;
                default:
                    // Content that matches none of the listed interfaces is accepted only when its
                    // identifier is the empty Guid, which is the identifier every LauncherRoot is
                    // built with. Anything else throws.
                    if (content != null && content.Identifier == System.Guid.Empty)
                    {
                        Result = new LauncherRoot();
                        break;
                    }
                    throw new System.InvalidOperationException($"Unsupported ILVNXGLauncherContent type: {content}");
            }

            Result.DisplayName = content.DisplayName;
            Result.Description = content.Description;
            // Converted items count as built in, so MergeWithReferenceContent merges them by
            // identifier instead of replacing them wholesale.
            Result.UserCreated = false;
            foreach (ILVNXGLauncherContent child in content.Children)
            {
                // This binds to the static Convert because the generic overload returns nothing,
                // so each child is converted by a new converter.
                var childResult = Convert(child);
                Result.Children.Add(childResult);
            }
        }
        #endregion Private
    }
}
