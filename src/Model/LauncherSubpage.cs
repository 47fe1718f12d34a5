using System;
using NationalInstruments.PackageBuilder.Engine;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model
{
    /// <summary>
    /// The Launcher Subpage implementation.
    /// </summary>
    /// <seealso cref="LauncherContent" />
    /// <seealso cref="ILauncherSubpage" />
    /// <seealso cref="IEquatable{LauncherSubpage}" />
    internal sealed class LauncherSubpage : LauncherContent, ILauncherSubpage, IEquatable<LauncherSubpage>
    {
        public LauncherSubpage(Guid identifier)
            : base(identifier)
        {
        }

        /// <summary>
        /// Copy constructor for CloneWithoutChildren. It copies the base state but not the
        /// children.
        /// </summary>
        private LauncherSubpage(LauncherSubpage other)
            : base(other)
        {
        }

        #region ILauncherSubpage

        /// <summary>
        /// Accepts the passed visitor.
        /// </summary>
        /// <param name="visitor">The ILauncherContentVisitor.</param>
        public override void AcceptVisitor(ILauncherContentVisitor visitor)
        {
            Verifier.VerifyArgumentIsNotNull(visitor, nameof(visitor));
            // Passing this as LauncherSubpage selects the Visit(ILauncherSubpage) overload at
            // compile time.
            visitor.Visit(this);
        }
        #endregion ILauncherSubpage

        #region IEquatable
        /// <summary>
        /// Equalses the specified other.
        /// </summary>
        /// <param name="other">The other launcher subpage.</param>
        /// <returns>True if equal else false.</returns>
        public bool Equals(LauncherSubpage other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // A subpage adds no state of its own, so equality rests entirely on the base content.
            return base.Equals(other);
        }

        /// <summary>
        /// Determines equality of the specified object.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>True if equal else false.</returns>
        public override bool Equals(object obj)
        {
            // Any other content kind gives false. A page with the same base state is not equal to
            // a subpage.
            return Equals(obj as LauncherSubpage);
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
        {
            // Matches Equals, which relies only on base state.
            return base.GetHashCode();
        }
        #endregion IEquatable

        /// <summary>
        /// Clones the content without children.
        /// </summary>
        /// <returns>The cloned content.</returns>
        protected override ILauncherContent CloneWithoutChildren()
        {
            return new LauncherSubpage(this);
        }
    }
}
