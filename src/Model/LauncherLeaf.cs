using System;
using NationalInstruments.PackageBuilder.Engine;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model
{
    /// <summary>
    /// The Launcher Leaf implementation.
    /// </summary>
    /// <seealso cref="LauncherContent" />
    /// <seealso cref="ILauncherLeaf" />
    /// <seealso cref="IEquatable{LauncherLeaf}" />
    internal sealed class LauncherLeaf : LauncherContent, ILauncherLeaf, IEquatable<LauncherLeaf>
    {
        public LauncherLeaf(Guid identifier)
            : base(identifier)
        {
        }

        /// <summary>
        /// Copy constructor for CloneWithoutChildren. It copies the base state plus
        /// DestinationRelativePath, but not the children.
        /// </summary>
        private LauncherLeaf(LauncherLeaf other)
            : base(other)
        {
            DestinationRelativePath = other.DestinationRelativePath;
        }

        /// <summary>
        /// Gets or sets the destination relative path.
        /// </summary>
        /// <value>The destination relative path.</value>
        public string DestinationRelativePath { get; set; }

        #region ILauncherLeaf

        /// <summary>
        /// Accepts the passed visitor.
        /// </summary>
        /// <param name="visitor">The ILauncherContentVisitor.</param>
        public override void AcceptVisitor(ILauncherContentVisitor visitor)
        {
            Verifier.VerifyArgumentIsNotNull(visitor, nameof(visitor));
            // Passing this as LauncherLeaf selects the Visit(ILauncherLeaf) overload at compile
            // time.
            visitor.Visit(this);
        }
        #endregion ILauncherLeaf

        #region IEquatable
        /// <summary>
        /// Equalses the specified other.
        /// </summary>
        /// <param name="other">The other launcher leaf.</param>
        /// <returns>True if equal else false.</returns>
        public bool Equals(LauncherLeaf other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // The path is compared through PathEquals rather than ordinary string equality.
            return base.Equals(other) && DestinationRelativePath.PathEquals(other.DestinationRelativePath);
        }

        /// <summary>
        /// Determines equality of the specified object.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>True if equal else false.</returns>
        public override bool Equals(object obj)
        {
            // Objects that are not a LauncherLeaf, including other content kinds with equal base
            // state, give false.
            return Equals(obj as LauncherLeaf);
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
        {
            // The path is left out of the hash. Leaves differing only by path share a hash, which
            // is consistent with Equals.
            return base.GetHashCode();
        }
        #endregion IEquatable

        /// <summary>
        /// Clones the content without children.
        /// </summary>
        /// <returns>The cloned content.</returns>
        protected override ILauncherContent CloneWithoutChildren()
        {
            return new LauncherLeaf(this);
        }
    }
}
