using System;
using NationalInstruments.PackageBuilder.Engine;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model
{
    /// <summary>
    /// The Launcher Page implementation.
    /// </summary>
    /// <seealso cref="LauncherContent" />
    /// <seealso cref="ILauncherPage" />
    /// <seealso cref="IEquatable{LauncherPage}" />
    internal sealed class LauncherPage : LauncherContent, ILauncherPage, IEquatable<LauncherPage>
    {
        public LauncherPage(Guid identifier)
            : base(identifier)
        {
        }

        /// <summary>
        /// Copy constructor for CloneWithoutChildren. It copies the base state but not the
        /// children.
        /// </summary>
        private LauncherPage(LauncherPage other)
            : base(other)
        {
        }

        #region ILauncherPage

        /// <summary>
        /// Accepts the passed visitor.
        /// </summary>
        /// <param name="visitor">The ILauncherContentVisitor.</param>
        public override void AcceptVisitor(ILauncherContentVisitor visitor)
        {
            Verifier.VerifyArgumentIsNotNull(visitor, nameof(visitor));
            // Passing this as LauncherPage selects the Visit(ILauncherPage) overload at compile
            // time.
            visitor.Visit(this);
        }
        #endregion ILauncherPage

        #region IEquatable
        /// <summary>
        /// Equalses the specified other.
        /// </summary>
        /// <param name="other">The other launcher page.</param>
        /// <returns>True if equal else false.</returns>
        public bool Equals(LauncherPage other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // A page adds no state of its own, so equality rests entirely on the base content.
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
            return Equals(obj as LauncherPage);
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
            return new LauncherPage(this);
        }
    }
}
