/*
 * Builds a tree of launcher view models that mirrors an ILauncherContent tree, using one visitor
 * instance per node. Convert creates a visitor that holds the parent view model and the project
 * items, then lets the node's AcceptVisitor pick the typed Visit overload. That overload sets
 * Result to the matching view model and falls through to the shared Visit(ILauncherContent). The
 * shared step attaches Result to the parent and recurses into each child, passing Result as the
 * new parent, so the returned root already holds its whole subtree.
 */
using System;
using System.Collections.Generic;
using NationalInstruments.PackageBuilder.Engine.Models;
using NationalInstruments.PackageBuilder.ErrorCodes;
using NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Design
{
    internal class ConvertToViewModelLauncherContentVisitor : LauncherContentVisitor
    {
        public LauncherContentViewModel Result { get; private set; }
        private LauncherContentViewModel Parent { get; set; }
        private IEnumerable<IDistributionItem> ProjectItems { get; set; }

        /// <summary>
        /// Entry point for a whole tree: the top node gets no parent, so it is returned unattached.
        /// </summary>
        public static LauncherContentViewModel Convert(ILauncherContent content, IEnumerable<IDistributionItem> projectItems)
        {
            return Convert(content, null, projectItems);
        }

        private static LauncherContentViewModel Convert(ILauncherContent content, LauncherContentViewModel parent, IEnumerable<IDistributionItem> projectItems)
        {
            Verifier.VerifyArgumentIsNotNull(content, nameof(content));
            Verifier.VerifyArgumentIsNotNull(projectItems, nameof(projectItems));

            // A fresh visitor per node keeps Result and Parent separate for each level of the
            // recursion.
            var visitor = new ConvertToViewModelLauncherContentVisitor { Parent = parent, ProjectItems = projectItems };
            content.AcceptVisitor(visitor);
            return visitor.Result;
        }

        public override void Visit(ILauncherContent content)
        {
            // Each node is attached to its parent before its own children are converted, so the
            // tree is built top-down. Because the model child already sits in the parent content's
            // Children, AddChild does not add it a second time.
            Parent?.AddChild(Result);
            foreach (var child in content.Children)
            {
                Convert(child, Result, ProjectItems);
            }
        }

        public override void Visit(ILauncherRoot root)
        {
            Result = new LauncherRootViewModel(root);
            Visit((ILauncherContent)root);
        }

        public override void Visit(ILauncherPage page)
        {
            Result = new LauncherPageViewModel(page);
            Visit((ILauncherContent)page);
        }

        public override void Visit(ILauncherSubpage subpage)
        {
            Result = new LauncherSubpageViewModel(subpage);
            Visit((ILauncherContent)subpage);
        }

        public override void Visit(ILauncherCategory category)
        {
            Result = new LauncherCategoryViewModel(category);
            Visit((ILauncherContent)category);
        }

        public override void Visit(ILauncherLeaf leaf)
        {
            // The return value of TryGetSingleElement is discarded, so the leaf view model is
            // created whether or not a single matching distribution item was found.
            leaf.Resolve(ProjectItems).TryGetSingleElement(out var distributionItem);
            Result = new LauncherLeafViewModel(leaf, distributionItem);
            Visit((ILauncherContent)leaf);
        }
    }
}
