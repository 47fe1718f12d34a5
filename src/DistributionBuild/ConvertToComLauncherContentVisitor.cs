using System;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.NIProduct.Integration.Interfaces;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;
using NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.DistributionBuild
{
    /// <summary>
    /// Converts a user-defined launcher content hierarchy to its COM representation.
    /// </summary>
    internal class ConvertToComLauncherContentVisitor : LauncherContentVisitor
    {
        #region Public Static Implementation

        /// <summary>
        /// Converts a user-defined launcher content hierarchy to its COM representation.
        /// </summary>
        /// <param name="content">The content to be converted.</param>
        /// <returns>The converted content.</returns>
        public static ILVNXGLauncherContent Convert(ILauncherContent content, string rootDirectory, IDistribution distribution, ITargetRootDirectoryMapper targetRootDirectoryMapper)
        {
            // Only content is checked here. rootDirectory and distribution are checked in the
            // constructor, and targetRootDirectoryMapper is passed on unchecked to Resolve.
            Verifier.VerifyArgumentIsNotNull(content, nameof(content));
            ConvertToComLauncherContentVisitor visitor = new ConvertToComLauncherContentVisitor(rootDirectory, distribution, targetRootDirectoryMapper);
            content.AcceptVisitor(visitor);
            // Result is whatever the overload chosen by AcceptVisitor created for the top-level
            // content.
            return visitor.Result;
        }

        #endregion

        #region Public Implementation

        /// <summary>
        /// The COM representation of the visited content.
        /// </summary>
        public ILVNXGLauncherContent Result { get; private set; }

        /// <summary>
        /// The root directory of the package.
        /// </summary>
        public string RootDirectory
        {
            get;
        }

        #endregion

        #region Private/Internal Implementation

        /// <summary>
        /// The current distribution.
        /// </summary>
        private IDistribution Distribution
        {
            get;
        }

        /// <summary>
        /// Target root directory mapper object.
        /// </summary>
        private ITargetRootDirectoryMapper TargetRootDirectoryMapper
        {
            get;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConvertToComLauncherContentVisitor" /> class.
        /// </summary>
        public ConvertToComLauncherContentVisitor(string rootDirectory, IDistribution distribution, ITargetRootDirectoryMapper targetRootDirectoryMapper)
        {
            Verifier.VerifyArgumentIsNotNullOrEmpty(rootDirectory, nameof(rootDirectory));
            Verifier.VerifyArgumentIsNotNull(distribution, nameof(distribution));
            // All trailing backslashes are trimmed so that RootDirectory + "\\" carries exactly
            // one separator. For example, "C:\Pkg\" becomes "C:\Pkg".
            RootDirectory = rootDirectory.TrimEnd('\\');
            Distribution = distribution;
            TargetRootDirectoryMapper = targetRootDirectoryMapper;
        }

        /// <summary>
        /// Visits a launcher content which is neither a leaf, category, subpage, nor page.
        /// </summary>
        /// <param name="content">The content being visited.</param>
        public override void Visit(ILauncherContent content)
        {
            // Result must already hold the instance created by one of the typed overloads. This
            // method only fills the shared fields, and a direct visit with Result unset would
            // dereference null.
            LVNXGLauncherContent result = (LVNXGLauncherContent)Result;
            result.Identifier = content.Identifier;
            result.DisplayName = content.DisplayName;
            result.Description = content.Description;
 
            // A fresh collection is built on every visit, so converted nodes never share child
            // lists.
            LVNXGLauncherContentCollection children = new LVNXGLauncherContentCollection();
 
            foreach (ILauncherContent child in content.Children)
            {
                // Each child goes through the static Convert with its own visitor, so the
                // recursion never overwrites this visitor's Result while the parent is still being
                // filled.
                LVNXGLauncherContent childResult = (LVNXGLauncherContent)Convert(child, this.RootDirectory, this.Distribution, this.TargetRootDirectoryMapper);
                // Parent points at the converted parent, not at the source content, so the
                // converted tree can be walked upward.
                childResult.Parent = result;
                children.Add(childResult);
            }
 
            result.Children = children;
        }

        /// <summary>
        /// Visits a launcher root.
        /// </summary>
        /// <param name="root">The launcher root being visited.</param>
        public override void Visit(ILauncherRoot root)
        {
            // Result is set before delegating, because the shared Visit casts Result and fills it.
            Result = new LVNXGLauncherRoot();
            Visit((ILauncherContent)root);
        }

        /// <summary>
        /// Visits a launcher page.
        /// </summary>
        /// <param name="page">The launcher page being visited.</param>
        public override void Visit(ILauncherPage page)
        {
            // Result is set before delegating, because the shared Visit casts Result and fills it.
            Result = new LVNXGLauncherPage();
            Visit((ILauncherContent)page);
        }

        /// <summary>
        /// Visits a launcher subpage.
        /// </summary>
        /// <param name="subpage">The launcher subpage being visited.</param>
        public override void Visit(ILauncherSubpage subpage)
        {
            // The local keeps the typed reference so Categories and Leaves can be assigned after
            // the shared Visit returns.
            LVNXGLauncherSubpage result = new LVNXGLauncherSubpage();
            this.Result = result;
            Visit((ILauncherContent)subpage);
 
            // This must run after Visit has filled Children. Filtering by interface means page or
            // subpage children appear in neither Categories nor Leaves. The new lists keep the
            // Children order and hold the same objects.
            var categories = result.Children.OfType<ILVNXGLauncherCategoryItem>();
            result.Categories = new LVNXGLauncherContentCollection(categories);
 
            var leaves = result.Children.OfType<ILVNXGLauncherLeafItem>();
            result.Leaves = new LVNXGLauncherContentCollection(leaves);
        }

        /// <summary>
        /// Visits a launcher category.
        /// </summary>
        /// <param name="category">The launcher category being visited.</param>
        public override void Visit(ILauncherCategory category)
        {
            LVNXGLauncherCategoryItem result = new LVNXGLauncherCategoryItem();
            this.Result = result;
            Visit((ILauncherContent)category);
 
            // Same split as for subpages. Children keeps every converted child, while Categories
            // and Leaves are filtered views over it.
            var categories = result.Children.OfType<ILVNXGLauncherCategoryItem>();
            result.Categories = new LVNXGLauncherContentCollection(categories);
 
            var leaves = result.Children.OfType<ILVNXGLauncherLeafItem>();
            result.Leaves = new LVNXGLauncherContentCollection(leaves);
        }

        /// <summary>
        /// Visits a launcher leaf.
        /// </summary>
        /// <param name="leaf">The launcher leaf being visited.</param>
        public override void Visit(ILauncherLeaf leaf)
        {
            // The shared fields and children are filled before the path is resolved. FilePath is
            // the only leaf-specific value set here, and Author and Synonyms stay null.
            LVNXGLauncherLeafItem result = new LVNXGLauncherLeafItem();
            this.Result = result;
            Visit((ILauncherContent)leaf);

            // FilePath is set only when TryGetSingleElement succeeds. Otherwise it stays null, as
            // it does when the path falls outside RootDirectory.
            if (leaf.Resolve(Distribution, TargetRootDirectoryMapper)
                .TryGetSingleElement(out IDistributionItem staticLink))
            {
                // A non-null staging override takes precedence over DestinationRelativePath.
                var destinationPath = staticLink.DestinationRelativePathStagingOverride ?? staticLink.DestinationRelativePath;
                result.FilePath = MakeRelativePathFromRootDirectory(destinationPath);
            }
        }

        private string MakeRelativePathFromRootDirectory(string path)
        {
            // If the object is not staged for publish it will not have a DestinationRelativePathStagingOverride, so will fail the startswith check.
            if (path.PathStartsWith(RootDirectory + "\\"))
            {
                // This drops the root plus its separator. With RootDirectory "C:\Pkg" (length 6),
                // 7 characters are removed, so "C:\Pkg\bin\a.exe" yields "bin\a.exe".
                return path.Remove(0, RootDirectory.Length + 1);
            }
            else
            {
                // A null result means the leaf gets no FilePath.
                return null;
            }
        }

        #endregion

        #region LVNXGLauncherContent Class Implementation

        /// <summary>
        /// Represents a LabVIEW NXG Launcher Content
        /// </summary>
        private abstract class LVNXGLauncherContent : ILVNXGLauncherContent
        {
            /// <summary>
            /// Gets or sets the unique identifier used to identify this <see cref="ILVNXGLauncherContent"/>.
            /// </summary>
            public Guid Identifier
            {
                get;
                set;
            }

            /// <summary>
            /// Name of the current object. The value of this property may need to be localized.
            /// </summary>
            public string DisplayName
            {
                get;
                set;
            }

            /// <summary>
            /// Detailed description of the current object.
            /// </summary>
            public string Description
            {
                get;
                set;
            }

            /// <summary>
            /// Gets the kind of this <see cref="ILVNXGLauncherContent"/>.
            /// </summary>
            public abstract ILVNXGLauncherContentKinds Kind { get; }

            /// <summary>
            /// Gets or sets the parent of this <see cref="ILVNXGLauncherContent"/>.
            /// </summary>
            public ILVNXGLauncherContent Parent
            {
                get; 
                set;
            }

            /// <summary>
            /// Gets or sets the collection of children <see cref="ILVNXGLauncherContent"/>.
            /// </summary>
            public ILVNXGLauncherContentCollection Children
            {
                get;
                set;
            }

            /// <summary>
            /// Finds a child content by the provided identifier.
            /// </summary>
            /// <param name="identifier">An input identifier.</param>
            /// <param name="recurse">When true, search descendents as well.</param>
            /// <returns>The found content, or null if not found.</returns>
            public ILVNXGLauncherContent FindChildContent(Guid identifier, bool recurse)
            {
                // Guid.Empty never matches, so no search is made.
                if (identifier == Guid.Empty)
                    return null;

                // For content built by this visitor, Children is always assigned, even when it is
                // empty.
                var children = Children.Cast<ILVNXGLauncherContent>();

                // Direct children are checked first, so a direct child wins over a deeper item
                // with the same identifier.
                var retVal = children.FirstOrDefault(child => child.Identifier == identifier);

                // If not found in children, and we are supposed to recurse, search in descendents
                if (retVal == null && recurse)
                {
                    foreach (var child in children)
                    {
                        // Descendants are searched child by child in collection order, and the
                        // first hit ends the search.
                        retVal = child.FindChildContent(identifier, true);
                        if (retVal != null)
                            break;
                    }
                }

                return retVal;
            }

            /// <summary>
            /// Gets the (relative) weight to be given to this instance when determining where it should fall in a group of other instances.
            /// </summary>
            /// <remarks>
            /// Items are sorted alphabetically by <see cref="DisplayName"/> if they are equally weighted.  
            /// Should be a number between 0 and 1. 
            /// Always 0.5 here.
            /// </remarks>
            public double Weight
            {
                get
                {
                    // With every item weighted equally, ordering among these items falls back to
                    // DisplayName.
                    return 0.5D;
                }
            }
        }

        #endregion

        #region LVNXGLauncherRoot Class Implementation

        /// <summary>
        /// Represents a LabVIEW NXG Launcher Root
        /// </summary>
        private class LVNXGLauncherRoot : LVNXGLauncherContent
        {
            /// <summary>
            /// No initializer is given, so the root reports the default value of
            /// ILVNXGLauncherContentKinds.
            /// </summary>
            public override ILVNXGLauncherContentKinds Kind { get; }
        }

        #endregion

        #region LVNXGLauncherPage Class Implementation

        /// <summary>
        /// Represents a LabVIEW NXG Launcher Page
        /// </summary>
        private class LVNXGLauncherPage : LVNXGLauncherContent, ILVNXGLauncherPage
        {
            /// <summary>
            /// The kind is fixed per class, so it always matches the concrete type created by the
            /// visitor.
            /// </summary>
            public override ILVNXGLauncherContentKinds Kind { get; } = ILVNXGLauncherContentKinds.Page;
        }

        #endregion

        #region LVNXGLauncherSubpage Class Implementation

        /// <summary>
        /// Represents a LabVIEW NXG Launcher Subpage
        /// </summary>
        private class LVNXGLauncherSubpage : LVNXGLauncherContent, ILVNXGLauncherSubpage
        {
            /// <summary>
            /// Gets or sets the collection of leaf <see cref="ILVNXGLauncherContent"/>.
            /// </summary>
            public ILVNXGLauncherContentCollection Leaves
            {
                get;
                set;
            }

            /// <summary>
            /// Gets or sets the collection of category <see cref="ILVNXGLauncherContent"/>.
            /// </summary>
            public ILVNXGLauncherContentCollection Categories
            {
                get;
                set;
            }

            public override ILVNXGLauncherContentKinds Kind { get; } = ILVNXGLauncherContentKinds.Subpage;
        }

        #endregion

        #region LVNXGLauncherCategory Class Implementation

        /// <summary>
        /// Represents a LabVIEW NXG Launcher Category
        /// </summary>
        private class LVNXGLauncherCategoryItem : LVNXGLauncherContent, ILVNXGLauncherCategoryItem
        {
            /// <summary>
            /// Gets or sets name of the author.
            /// </summary>
            public string Author
            {
                get;
                set;
            }

            /// <summary>
            /// Gets or sets the synonyms to the <see cref="ILVNXGLauncherContent"/>.
            /// </summary>
            /// <remarks>
            /// Synonyms are used when matching user queries to search results. Separate multiple synonyms with semicolons. E.g. such as "one; 1".
            /// </remarks>
            public string Synonyms
            {
                get;
                set;
            }

            /// <summary>
            /// Gets or sets the collection of leaf <see cref="ILVNXGLauncherContent"/>.
            /// </summary>
            public ILVNXGLauncherContentCollection Leaves
            {
                get;
                set;
            }

            /// <summary>
            /// Gets or sets the collection of category <see cref="ILVNXGLauncherContent"/>.
            /// </summary>
            public ILVNXGLauncherContentCollection Categories
            {
                get;
                set;
            }

            public override ILVNXGLauncherContentKinds Kind { get; } = ILVNXGLauncherContentKinds.Category;
        }

        #endregion

        #region LVNXGLauncherLeaf Class Implementation

        /// <summary>
        /// Represents a LabVIEW NXG Launcher Leaf.
        /// </summary>
        private class LVNXGLauncherLeafItem : LVNXGLauncherContent, ILVNXGLauncherLeafItem
        {
            /// <summary>
            /// Name of the author. The value of this property may need to be localized.
            /// </summary>
            public string Author
            {
                get;
                set;
            }

            /// <summary>
            /// Gets or sets the synonyms to the <see cref="ILVNXGLauncherContent"/>.
            /// </summary>
            /// <remarks>
            /// Synonyms are used when matching user queries to search results. Separate multiple synonyms with semicolons. E.g. such as "one; 1".
            /// </remarks>
            public string Synonyms
            {
                get;
                set;
            }

            /// <summary>
            /// Gets or sets path of the file on the hard drive.
            /// </summary>
            public string FilePath
            {
                get;
                set;
            }

            public override ILVNXGLauncherContentKinds Kind { get; } = ILVNXGLauncherContentKinds.LeafItem;
        }

        #endregion

        #region LVNXGLauncherContentCollection Class Implementation

        /// <summary>
        /// Represents a collection of LabVIEW NXG Launcher Contents
        /// </summary>
        private class LVNXGLauncherContentCollection : List<ILVNXGLauncherContent>, ILVNXGLauncherContentCollection
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="LVNXGLauncherContentCollection"/> class.
            /// </summary>
            public LVNXGLauncherContentCollection()
                : base()
            {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="LVNXGLauncherContentCollection"/> class.
            /// </summary>
            /// <param name="collection">The collection whose elements are copied to the new list.</param>
            public LVNXGLauncherContentCollection(IEnumerable<ILVNXGLauncherContent> collection)
                : base(collection)
            {
            }
        }

        #endregion
    }
}
