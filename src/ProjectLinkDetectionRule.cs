using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG
{
    /// <summary>
    /// Detects project-relative links to files outside the project directory. Relative project
    /// links are represented as virtual source items, so this rule reports their final
    /// distribution paths.
    /// </summary>
    internal class ProjectLinkDetectionRule : IAnalysisRule<IDistributionGroup>
    {
        /// <summary>
        /// Returns null when the group has no link items, so nothing is reported; otherwise a
        /// single report lists every distinct destination path.
        /// </summary>
        public IAnalysisReport Execute( IDistributionGroup distributionGroup, CancellationToken token )
        {
            var distributionPathOfLinks = GetDestinationRelativePathsOfLinks( distributionGroup );

            if ( distributionPathOfLinks.Any( ) )
            {
                var details = LogDetails.CreateList( distributionPathOfLinks, false );
                return new AnalysisReport( MessageMetadata.ProjectLinksDetected, details );
            }

            return null;
        }

        /// <summary>
        /// The set keeps each destination path once, even when several distributions ship the same
        /// link. Comparison is ordinal and case-sensitive.
        /// </summary>
        private HashSet<string> GetDestinationRelativePathsOfLinks( IDistributionGroup distributionGroup )
        {
            var items = distributionGroup.Distributions.SelectMany( distribution => distribution.DistributionItems.OfType<IDistributionFileItem>( ), ( distribution, fileItem ) => new { distribution, fileItem } );

            return new HashSet<string>( items.Where( c => IsProjectLinkItem( c.fileItem ) ).Select( c => c.fileItem.DestinationRelativePath ) );
        }

        /// <summary>
        /// Determines whether a file item is a project link item by checking whether its source item is under the Links folder.
        /// </summary>
        private bool IsProjectLinkItem( IDistributionFileItem fileItem )
        {
            // Each file item gets a fresh visited set, which stops the upward walk from looping
            // when parent links form a cycle.
            var visited = new HashSet<ISourceItem>( );

            return IsUnderProjectLinks( fileItem.SourceItem, visited );
        }

        /// <summary>
        /// Recursively determines whether any dependent item in the branch of virtual source items starting at <paramref name="sourceItem"/> is an
        /// actual project link (i.e. part of a virtual source item).
        /// </summary>
        private bool IsUnderProjectLinks( ISourceItem sourceItem, HashSet<ISourceItem> visited )
        {
            visited.Add( sourceItem );

            // Virtual source items are only created for project relative links.
            if ( sourceItem.IsVirtual )
            {
                // A virtual item counts only when one of its parents has a name ending in the
                // project extension, ignoring case. Other virtual items fall through to their own
                // parents.
                if ( sourceItem.ParentItems.Any( p => p.Name.EndsWith( Plugin.ProjectExtension, StringComparison.OrdinalIgnoreCase ) ) )
                {
                    return true;
                }
            }

            // Searches depth-first over all parents, and the first match ends the search.
            foreach ( var parent in sourceItem.ParentItems )
            {
                if ( !visited.Contains( parent ) && IsUnderProjectLinks( parent, visited ) )
                {
                    return true;
                }
            }

            return false;
        }
    }
}
