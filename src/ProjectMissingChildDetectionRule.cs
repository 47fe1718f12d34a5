using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using NationalInstruments.Core;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG
{
    /// <summary>
    /// Detects whether there are dependencies under the project source item which aren't in the distribution.
    /// This helps to catch a case where the VIPM dependency detection calls out an LVProject which is stale and
    /// would be missing a dependency in the distribution.
    /// </summary>
    /// <remarks>
    /// This rule finds depdencies which are not part of the distribution, but cannot find out whether the dependency
    /// was explicitly added to the distribution or not. For instance, targeted packages without a content definition.    
    /// </remarks>
    internal class ProjectMissingChildDetectionRule : IAnalysisRule<IDistributionItem>
    {
        /// <summary>
        /// Only items named with the project extension are checked; any other item gives null.
        /// </summary>
        public IAnalysisReport Execute( IDistributionItem item, CancellationToken token )
        {
            // The LVProject source item must be coming from a backing .lvproject file.
            if ( !String.Equals( NiLongPath.GetExtension( item.Name ), Plugin.ProjectExtension, StringComparison.OrdinalIgnoreCase ) )
            {
                return null;
            }

            var sourceItem = item.SourceItem;
            var missingFiles = new List<ISourceItem>( );
            // ToDictionary throws ArgumentException if two items of the distribution share one
            // source item.
            var sourcePathToDistributionItemMap = BuildSourceToDistributionItemMap( item.OwnerDistribution );
            // Walks breadth-first over all descendants. The project item itself is never checked,
            // only what hangs below it.
            var notVisitedSourceItems = new Queue<ISourceItem>( sourceItem.DependentItems );
            var visitedSourceItems = new HashSet<ISourceItem>( );

            while ( notVisitedSourceItems.Any( ) )
            {
                var dependentItem = notVisitedSourceItems.Dequeue( );
                // Add returns false for an item already seen. This ends cycles and also keeps each
                // path from appearing twice in the report.
                if ( !visitedSourceItems.Add( dependentItem ) )
                {
                    continue;
                }

                // Skip directories because a BFC container (e.g., Instruments of type class item) won't be found in this distribution. BFC
                // may still add it without the user's prior knowledge, just like FileDer items.
                if ( !dependentItem.IsDirectory && !sourcePathToDistributionItemMap.TryGetValue( dependentItem, out var notUsed ) )
                {
                    missingFiles.Add( dependentItem );
                }

                // Directories are still descended into, so files under a skipped directory are
                // checked.
                notVisitedSourceItems.EnqueueRange( dependentItem.DependentItems );
            }

            if ( missingFiles.Count > 0 )
            {
                var details = LogDetails.CreateList( missingFiles.Select( i => i.AbsolutePath ), true );
                return new AnalysisReport( MessageMetadata.LabVIEWNXGProjectMissingFiles, details );
            }

            return null;
        }

        private Dictionary<ISourceItem, IDistributionItem> BuildSourceToDistributionItemMap( IDistribution distribution )
        {
            // Items with no source item are left out.
            return distribution.DistributionItems.Where( i => i.SourceItem != null ).ToDictionary( i => i.SourceItem, i => i );
        }
    }
}
