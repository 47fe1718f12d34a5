/*
 * Defines the shared state and behaviour of a tree of launcher content nodes, each identified by a
 * Guid and owning a mutable list of child nodes. Derived types supply CloneWithoutChildren, which
 * calls the protected copy constructor, and Clone then optionally rebuilds the child tree beneath
 * that copy. Value equality compares the identifier, the ordinal text fields, the user-created
 * flag and the children.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model
{
    /// <summary>
    /// Base class for types of launcher content chunks.
    /// </summary>
    internal abstract class LauncherContent : ILauncherContent
    {
        /// <summary>
        /// Constructs content with the specified unique identifier.
        /// </summary>
        public LauncherContent(Guid identifier)
        {
            Identifier = identifier;
            Children = new List<ILauncherContent>();
        }

        /// <summary>
        /// Copy constructor, performs a deep copy with the exclusion of child content.
        /// </summary>
        /// <remarks>Derived classes implement <see cref="CloneWithoutChildren"/> to invoke this constructor.</remarks>
        protected LauncherContent(LauncherContent other)
        {
            Identifier = other.Identifier;
            DisplayName = other.DisplayName;
            Description = other.Description;
            UserCreated = other.UserCreated;
            // A new list keeps a clone from sharing the source's children; Clone fills it only
            // when a recursive copy is asked for.
            Children = new List<ILauncherContent>();
        }

        public Guid Identifier { get; }

        public string DisplayName { get; set; }

        public string Description { get; set; }

        public bool UserCreated { get; set; }

        public ICollection<ILauncherContent> Children { get; private set; }

        public ILauncherContent Clone(bool recursive)
        {
            var clone = CloneWithoutChildren();
            if (recursive)
            {
                // Each child is cloned recursively, so the whole subtree is copied rather than the
                // child references.
                clone.Children.AddRange(Children.Select(child => child.Clone(true)));
            }

            return clone;
        }

        public override int GetHashCode()
        {
            // Hashing only the identifier stays consistent with Equals, because instances that
            // compare equal always share the same identifier.
            return Identifier.GetHashCode();
        }

        protected bool Equals(LauncherContent other)
        {
            return Identifier.Equals(other.Identifier) &&
                   string.Equals(DisplayName, other.DisplayName, StringComparison.Ordinal) &&
                   string.Equals(Description, other.Description, StringComparison.Ordinal) &&
                   UserCreated.Equals(other.UserCreated) &&
                   HasEquivalentChildren(other);
        }

        /// <summary>
        /// <inheritdoc cref="ILauncherContent.AcceptVisitor"/>
        /// </summary>
        public abstract void AcceptVisitor(ILauncherContentVisitor visitor);

        protected abstract ILauncherContent CloneWithoutChildren();

        private bool HasEquivalentChildren(LauncherContent other)
        {
            // Except compares children with their own Equals and GetHashCode and ignores
            // duplicates, so children [A, A, B] and [A, B, B] both have count 3, leave nothing
            // after Except, and count as equivalent.
            return Children.Count == other.Children.Count
                   && !Children.Except(other.Children).Any();
        }
    }
}
