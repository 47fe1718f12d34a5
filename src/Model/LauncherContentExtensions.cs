using System;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.PackageBuilder.Engine;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model
{
    /// <summary>
    /// Contains functionality for ILauncherContent implementations.
    /// </summary>
    internal static class LauncherContentExtensions
    {
        /// <summary>
        /// Gets this content and all its selected descendants.
        /// </summary>
        /// <param name="content">The ILauncherContent object. (This).</param>
        /// <returns>All contents and elements.</returns>
        public static IEnumerable<ILauncherContent> GetSelfAndDescendants(this ILauncherContent content)
        {
            Verifier.VerifyArgumentIsNotNull(content, nameof(content));

            // Pre-order and lazy: the node comes first, then each child's subtree in order.
            // Children are read only when the result is enumerated.
            return content.ToEnumerable().Concat(content.Children.SelectMany(GetSelfAndDescendants));
        }

        /// <summary>
        /// Enumerates the entire tree pruning off branches for which the include function returns false.
        /// </summary>
        /// <param name="content">The ILauncherContent object. (This).</param>
        /// <param name="includeFunction">A function which determines whether the content and any children should be included.</param>
        /// <returns>A branch of content if included an empty result otherwise.</returns>
        public static IEnumerable<ILauncherContent> PruneTree(this ILauncherContent content, Func<ILauncherContent, bool, bool> includeFunction)
        {
            Verifier.VerifyArgumentIsNotNull(content, nameof(content));
            Verifier.VerifyArgumentIsNotNull(includeFunction, nameof(includeFunction));
            // Children are pruned first and materialised once. This lets includeFunction learn
            // whether any descendant survived.
            var children = content.Children.SelectMany(child => child.PruneTree(includeFunction)).ToList();

            // An excluded node does not drop its subtree. Its surviving descendants move up one
            // level. For example, an excluded root with two kept children returns those two items.
            if (!includeFunction(content, children.Any()))
            {
                return children;
            }

            // The clone is taken without children, so the source tree stays unchanged and only the
            // pruned children are attached.
            var clone = content.Clone(false);
            clone.Children.AddRange(children);
            return clone.ToEnumerable();
        }

        /// <summary>
        /// Merges the argument content with a reference ILauncherContent tree, adding any
        /// user created items to the tree.
        /// </summary>
        /// <param name="content">The content (This).</param>
        /// <param name="referenceContent">The content to merge with.</param>
        /// <returns>A merged ILauncherContent tree.</returns>
        public static ILauncherContent MergeWithReferenceContent(this ILauncherContent content, ILauncherContent referenceContent)
        {
            Verifier.VerifyArgumentIsNotNull(content, nameof(content));
            Verifier.VerifyArgumentIsNotNull(referenceContent, nameof(referenceContent));
            Verifier.Verify(referenceContent, referenceContent.Identifier == content.Identifier, ExceptionGenerator.ArgumentMessage, nameof(content), "Source and target of merge must have same identifier.");

            // The reference tree is deep-cloned so the merge never mutates it. The returned tree
            // is that clone.
            var clonedReferenceContent = referenceContent.Clone(deep: true);
            MergeLauncherContent(content, clonedReferenceContent);
            return clonedReferenceContent;
        }

        /// <summary>
        /// Children are matched by Identifier. Destination children that have no counterpart in
        /// newContent are kept.
        /// </summary>
        private static void MergeLauncherContent(ILauncherContent newContent, ILauncherContent destinationContent)
        {
            foreach (var child in newContent.Children)
            {
                // Find matching content in the destination content.
                var destinationChild = destinationContent.Children.FirstOrDefault(c => c.Identifier == child.Identifier);

                // A user-created child replaces any destination child with the same identifier. An
                // unmatched child is added. The copy is appended at the end, so sibling order can
                // change. Matched non-user children are merged recursively instead.
                if (child.UserCreated || destinationChild == null)
                {
                    destinationContent.Children.Remove(destinationChild);
                    destinationContent.Children.Add(child.Clone(deep: true));
                }
                else
                {
                    MergeLauncherContent(child, destinationChild);
                }
            }
        }
    }
}
