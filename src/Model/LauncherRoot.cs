using System;
using NationalInstruments.PackageBuilder.Engine;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model
{
    /// <summary>
    /// The Launcher Root implementation.
    /// </summary>
    /// <seealso cref="LauncherContent" />
    /// <seealso cref="ILauncherRoot" />
    /// <seealso cref="IEquatable{LauncherRoot}" />
    internal sealed class LauncherRoot : LauncherContent, ILauncherRoot, IEquatable<LauncherRoot>
    {
        /// <summary>
        /// A root always has Guid.Empty as its identifier. The converter maps content with that
        /// identifier to a root.
        /// </summary>
        public LauncherRoot()
            : base(Guid.Empty)
        {
        }

        /// <summary>
        /// Copy constructor for CloneWithoutChildren. It copies the base state but not the
        /// children.
        /// </summary>
        private LauncherRoot(LauncherRoot other)
            : base(other)
        {
        }

        #region ILauncherRoot

        /// <summary>
        /// Accepts the passed visitor.
        /// </summary>
        /// <param name="visitor">The ILauncherContentVisitor.</param>
        public override void AcceptVisitor(ILauncherContentVisitor visitor)
        {
            Verifier.VerifyArgumentIsNotNull(visitor, nameof(visitor));
            // Passing this as LauncherRoot selects the Visit(ILauncherRoot) overload at compile
            // time.
            visitor.Visit(this);
        }
        #endregion ILauncherRoot

        #region IEquatable
        /// <summary>
        /// Equalses the specified other.
        /// </summary>
        /// <param name="other">The other launcher root.</param>
        /// <returns>True if equal else false.</returns>
        public bool Equals(LauncherRoot other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // A root adds no state of its own, so equality rests entirely on the base content.
            return base.Equals(other);
        }

        /// <summary>
        /// Determines equality of the specified object.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>True if equal else false.</returns>
        public override bool Equals(object obj)
        {
            // Any other content kind gives false, even when its base state matches.
            return Equals(obj as LauncherRoot);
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
            return new LauncherRoot(this);
        }
    }
}
