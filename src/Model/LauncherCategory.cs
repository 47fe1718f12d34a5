using System;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model
{
    /// <summary>
    /// A simple grouping of arbitrary launcher content.
    /// </summary>
    internal sealed class LauncherCategory : LauncherContent, ILauncherCategory, IEquatable<LauncherCategory>
    {
        /// <summary>
        /// Constructs a category definition with the specified unique identifier.
        /// </summary>
        public LauncherCategory(Guid identifier)
            : base(identifier)
        {
        }

        /// <summary>
        /// Copy constructor, performs a deep copy excluding the copy of child content.
        /// </summary>
        private LauncherCategory(LauncherCategory other) : base(other)
        {}

        /// <summary>
        /// <inheritdoc cref="ILauncherContent.AcceptVisitor"/>
        /// </summary>
        public override void AcceptVisitor(ILauncherContentVisitor visitor)
        {
            // A null visitor is rejected here, before any dispatch.
            Verifier.VerifyArgumentIsNotNull(visitor, nameof(visitor));
            visitor.Visit(this);
        }

        /// <summary>
        /// Compares this category to another instance for value equivalence.
        /// </summary>
        public bool Equals(LauncherCategory other)
        {
            if (other == null)
            {
                return false;
            }

            // Same instance short-circuits the field and child comparison.
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Compares identifier, display name, description, the user-created flag and children.
            return base.Equals(other);
        }

        public override bool Equals(object obj)
        {
            // Objects of any other type, and null, become null here, so they compare unequal.
            return Equals(obj as LauncherCategory);
        }

        public override int GetHashCode()
        {
            // Hashes only the identifier. This stays consistent because equal categories always
            // share an identifier.
            return base.GetHashCode();
        }

        protected override ILauncherContent CloneWithoutChildren()
        {
            // Children are left out. Clone(true) adds copies of them afterwards.
            return new LauncherCategory(this);
        }
    }
}
