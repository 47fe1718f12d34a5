using System;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG
{
    /// <summary>
    /// Builds a list of source items representing the project structure. In LabVIEW NXG 3.0 and later, the Project.lvproject file updates
    /// <c>&lt;Item&gt;</c> elements to include the path from the project to a project-relative link.
    /// Items outside the project folder are represented as <c>&lt;Link&gt;</c> elements and are no longer included as relative path <c>&lt;Item&gt;</c> elements.
    /// </summary>
    internal class ProjectTreeBuilder
    {
        /// <summary>
        /// projectPath must be absolute because it is parsed as a Uri. projectItemPaths is
        /// enumerated many times, so it must yield the same paths each time.
        /// </summary>
        public ProjectTreeBuilder( ISourceItemCreator sourceItemCreator, string projectPath, IEnumerable<string> projectItemPaths )
        {
            SourceItemCreator = sourceItemCreator;
            ProjectPath = projectPath;
            ProjectItemPaths = projectItemPaths;
        }

        private ISourceItemCreator SourceItemCreator { get; }
        private String ProjectPath { get; }
        private IEnumerable<String> ProjectItemPaths { get; }

        public ISourceItem Build( )
        {
            var projectSourceItem = SourceItemCreator.GetOrCreateItemReference( ProjectPath, false );
            projectSourceItem.IsProxyForParentDirectory = true;

            var (internalPaths, linkedPaths) = BucketProjectItemPaths( ProjectItemPaths );

            foreach ( var internalPath in internalPaths )
            {
                // Folders are created first so the file attaches to its deepest folder. A file
                // directly in the project folder attaches to the project item.
                var parentFolderSourceItem = CreateFolderHierarchy( internalPath, projectSourceItem );

                // When encountered, the parent folder is a "FileDer" folder, so its parent has already been treated as a file.
                if ( !IsFileDerFile( internalPath ) )
                {
                    GetOrCreateSourceItem( internalPath, parentFolderSourceItem );
                }
            }

            // The Links folder is created only when some path lies outside the project folder.
            if ( linkedPaths.Count( ) > 0 )
            {
                CreateLinksFolders( linkedPaths, projectSourceItem );
            }

            return projectSourceItem;
        }

        /// <summary>
        /// Separates the project item paths into two buckets: those located under the project folder (or equal to the project path itself)
        /// and those outside of it (linked items). Non-absolute paths are skipped.
        /// </summary>
        private (IEnumerable<String> internalPaths, IEnumerable<String> linkedPaths) BucketProjectItemPaths( IEnumerable<String> paths )
        {
            var internalPaths = new List<String>( );
            var linkedPaths = new List<String>( );
            var projectUri = new Uri( ProjectPath );

            foreach ( var path in paths )
            {
                if ( NiLongPath.IsPathRooted( path ) )
                {
                    var pathUri = new Uri( path );
                    // The equality test keeps the project file itself, when listed, in the
                    // internal bucket.
                    if ( pathUri == projectUri || projectUri.IsBaseOf( pathUri ) )
                    {
                        internalPaths.Add( path );
                    }
                    else
                    {
                        linkedPaths.Add( path );
                    }
                }
            }

            return (internalPaths, linkedPaths);
        }

        /// <summary>
        /// Creates a scaffolding of source items for each folder in the path, relative to the project folder.
        /// </summary>
        /// <returns>The source item matching the deepest folder in the path.</returns>
        private ISourceItem CreateFolderHierarchy( string filePath, ISourceItem projectSourceItem )
        {
            var projectFolder = NiLongPath.GetDirectoryName( ProjectPath );
            var folder = NiLongPath.GetDirectoryName( filePath );

            var parentFolderSourceItem = projectSourceItem;

            var folderPaths = new List<String>( );
            // Example: project C:\P\Project.lvproject and file C:\P\A\B\x.gvi give folders C:\P\A
            // then C:\P\A\B, outermost first. This relies on the file lying under the project
            // folder, as bucketing ensures.
            while ( String.Compare( folder, projectFolder, StringComparison.OrdinalIgnoreCase ) != 0 )
            {
                folderPaths.Insert( 0, folder );
                folder = NiLongPath.GetDirectoryName( folder );
            }

            foreach ( var path in folderPaths )
            {
                parentFolderSourceItem = CreateFolderOrFileDer( path, parentFolderSourceItem );
            }

            return parentFolderSourceItem;
        }

        private ISourceItem CreateFolderOrFileDer( String path, ISourceItem parent, bool createAsVirtual = false )
        {
            // Example: folder C:\P\X.gcomp becomes item C:\P\X.gcomp\X.gcomp, and deeper items
            // attach to that file item. A FileDer folder is never made virtual.
            if ( IsFileDerFolder( path ) )
            {
                // The FileDer folder's parent item is the actual file, not the folder.
                var filePathInsideFileDerFolder = NiLongPath.Combine( path, NiLongPath.GetFileName( path ) );
                var fileDerSourceItem = GetOrCreateSourceItem( filePathInsideFileDerFolder, parent );
                fileDerSourceItem.IsProxyForParentDirectory = true;
                return fileDerSourceItem;
            }

            if ( createAsVirtual )
            {
                // Only the folder name survives: D:\Lib\Sub becomes
                // C:\P\Project.lvproject\Links\Sub. Two linked folders with the same name
                // therefore share one virtual path.
                path = BuildVirtualLinkItemPath( ProjectPath, path );
            }

            return GetOrCreateSourceItem( path, parent, createAsVirtual );
        }

        private bool IsFileDerFolder( String folderPath )
        {
            // Upper-casing makes the extension test case-insensitive.
            var folderExtension = NiLongPath.GetExtension( folderPath ).ToUpperInvariant( );
            var folderName = NiLongPath.GetFileName( folderPath );

            // BFC comp/type folders are "FileDer" - they append .gcomp/.gtype
            // to the item file path making it hard to tell which directory items are regular vs. BFC container items. Also, the file item can be
            // added to the Project.lvproject without the base folder (e.g. .gcomp) being added.
            return ( folderExtension == ".GCOMP" || folderExtension == ".GTYPE")
                && ProjectItemPaths.Any( p => String.Compare( NiLongPath.GetDirectoryName( p ), folderPath, StringComparison.OrdinalIgnoreCase ) == 0
                                           && String.Compare( NiLongPath.GetFileName( p ), folderName, StringComparison.OrdinalIgnoreCase) == 0 );
        }

        /// <summary>
        /// True for C:\P\X.gcomp\X.gcomp; false for C:\P\Y\X.gcomp, whose folder name differs.
        /// </summary>
        private static bool IsFileDerFile( String filePath )
        {
            var containingDirectory = NiLongPath.GetDirectoryName( filePath );
            var fileExtension = NiLongPath.GetExtension( filePath ).ToUpperInvariant( );

            return ( fileExtension == ".GCOMP" || fileExtension == ".GTYPE" )
                && String.Compare( NiLongPath.GetFileName( containingDirectory ), NiLongPath.GetFileName( filePath ), StringComparison.OrdinalIgnoreCase ) == 0;
        }

        private ISourceItem GetOrCreateSourceItem( string path, ISourceItem parent, bool isVirtual = false )
        {
            var sourceItem = SourceItemCreator.GetOrCreateItemReference( path, isVirtual );

            // Skips adding an item to itself and adding a path the parent already holds. This path
            // check is ordinal and case-sensitive, unlike the other path tests here.
            if ( sourceItem != parent && !ParentHasSourceItemWithPath( parent, path ) )
            {
                parent.AddDependentItem( sourceItem );
            }

            return sourceItem;
        }

        private static bool ParentHasSourceItemWithPath( ISourceItem parent, String path )
        {
            // A null DependentItems counts as no children.
            return parent.DependentItems?.Any( item => item.AbsolutePath == path ) == true;
        }

        /// <summary>
        /// Creates a virtual "Links" folder under the project and copies the folder hierarchy of each linked path into it.
        /// </summary>
        private void CreateLinksFolders( IEnumerable<String> linkedPaths, ISourceItem projectSourceItem )
        {
            // The Links folder's path sits under the project file path, for example
            // C:\P\Project.lvproject\Links.
            var linksFolderPath = BuildVirtualLinksFolderPath( projectSourceItem.AbsolutePath );
            var linksFolderItem = SourceItemCreator.GetOrCreateItemReference( linksFolderPath, true );
            projectSourceItem.AddDependentItem( linksFolderItem );

            foreach ( var linkedPath in linkedPaths )
            {
                var closestLinkFolderItem = CreateFolderHierarchyUnderLink( linkedPath, linksFolderItem );

                // When encountered, the parent folder is a "FileDer" folder, so its parent has already been treated as a file.
                if ( !IsFileDerFile( linkedPath ) )
                {
                    GetOrCreateSourceItem( linkedPath, closestLinkFolderItem );
                }
            }
        }

        /// <summary>
        /// Builds a scaffolding of source items for each folder in the path under a "Links" folder. Every item created here is treated as virtual.
        /// </summary>
        private ISourceItem CreateFolderHierarchyUnderLink( String filePath, ISourceItem linkFolder )
        {
            var containingDir = NiLongPath.GetDirectoryName( filePath );
            var parentFolderSourceItem = linkFolder;

            // Keeps climbing while the folder is, or lies under, a FileDer, and stops after the
            // first one that isn't. D:\Lib\Sub\f.gvi gives only D:\Lib\Sub; D:\Lib\X.gcomp\X.gcomp
            // gives D:\Lib then D:\Lib\X.gcomp.
            var folderPaths = new List<String>( );

            // Collapse multiple folders if they are under a FileDer folder so they are represented as simple files.
            while ( !String.IsNullOrEmpty( containingDir ) )            
            {
                folderPaths.Insert( 0, containingDir );
                if ( !IsOrUnderFileDer( containingDir ) )
                {
                    break;
                }

                containingDir = NiLongPath.GetDirectoryName( containingDir );
            }
            
            // Only the outermost collected folder becomes virtual under Links; the folders below
            // it keep their real paths.
            bool createAsVirtual = true;
            foreach ( var path in folderPaths )
            {
                parentFolderSourceItem = CreateFolderOrFileDer( path, parentFolderSourceItem, createAsVirtual );
                createAsVirtual = false;
            }

            return parentFolderSourceItem;
        }

        /// <summary>
        /// Walks up the path from the supplied path until it finds a container that's a FileDer folder ( e.g. instrument.gtype or !class.gcomp).
        /// </summary>
        private bool IsOrUnderFileDer( String path )
        {
            var container = path;
            while ( !String.IsNullOrEmpty( container ) )
            {
                if ( IsFileDerFolder( container ) )
                {
                    return true;
                }

                container = NiLongPath.GetDirectoryName( container );
            }

            return false;
        }

        private static String BuildVirtualLinksFolderPath( String projectPath )
        {
            return NiLongPath.Combine( projectPath, "Links" );
        }

        private static String BuildVirtualLinkItemPath( String projectPath, String linkItemPath )
        {
            return NiLongPath.Combine( BuildVirtualLinksFolderPath( projectPath ), NiLongPath.GetFileName( linkItemPath ) );
        }
    }
}
