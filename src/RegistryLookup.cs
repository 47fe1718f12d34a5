using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Win32;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG
{
    /// <summary>
    /// Interface to allow insertion of alternate key/value retrieval methods.
    /// </summary>
    public interface IRegistryLookup
    {
        /// <summary>
        /// All installed LabVIEW NXG versions, including those that do not have a C# automation integration.
        /// </summary>
        IEnumerable<LabVIEWNXGInstallationInfo> InstalledNXGVersions { get; }

        /// <summary>
        /// Confirms that registry entries for a supplied COM interface GUID return the expected TypeLib GUID.
        /// </summary>
        /// <returns>True if registry entries for the interface GUID exist and point to TypeLib <see cref="ComConstants.TypeLibId"/></returns>
        bool ValidateRegistryForComInterface( Guid interfaceGuid );
    }

    /// <summary>
    /// Installations are read from the registry once, on first access, and cached for the life of
    /// the instance, so later installs are not seen.
    /// </summary>
    internal class RegistryLookup : IRegistryLookup
    {
        /// <summary>
        /// Versions below 4.0 are never listed.
        /// </summary>
        private static readonly Version InitialVersionSupportingPlugin = new Version( 4, 0 );
        internal static readonly Version InitialVersionSupportingContentDef = new Version( 5, 0 );
        public IEnumerable<LabVIEWNXGInstallationInfo> InstalledNXGVersions => _installedVersions.Value;

        /// <summary>
        /// Confirms that registry entries for a supplied COM interface GUID return the expected TypeLib GUID.
        /// </summary>
        /// <returns>True if registry entries for the interface GUID exist and point to TypeLib <see cref="ComConstants.TypeLibId"/></returns>
        public bool ValidateRegistryForComInterface( Guid interfaceGuid )
        {
            // The "B" format wraps the GUID in braces, the form used in registry key names.
            var interfaceKeyText = $"Interface\\{interfaceGuid.ToString( "B", CultureInfo.InvariantCulture )}";
            using ( var key = Registry.ClassesRoot.OpenSubKey( interfaceKeyText ) )
            {                
                // A missing interface key or TypeLib subkey gives null through the ?. chain, and
                // TryParse then fails without throwing.
                using (var typelibKey = key?.OpenSubKey( "TypeLib" ) )
                {
                    Guid.TryParse( (string)typelibKey?.GetValue( null ), out var typelibGuid );
                    return typelibGuid == ComConstants.TypeLibId;
                }
            }
        }

        private static HashSet<LabVIEWNXGInstallationInfo> FindInstalledVersions( )
        {
            var installations = new HashSet<LabVIEWNXGInstallationInfo>( );
            
            // A missing NXG key gives an empty set, never null.
            using ( var key = Registry.LocalMachine.OpenSubKey( @"SOFTWARE\National Instruments\LabVIEW NXG" ) )
            {
                if ( key == null )
                {
                    return installations;
                }

                foreach ( var versionName in key.GetSubKeyNames( ) )
                {
                    // Subkey names that aren't versions are skipped. So is a bare "5", which
                    // Version.TryParse rejects, while "5.0" parses.
                    if ( !Version.TryParse( versionName, out var softwareVersion ) )
                    {
                        continue;
                    }

                    // C-Sharp Automation Integration contributor plugin is only available in 4.0 and beyond
                    if ( softwareVersion < InitialVersionSupportingPlugin )
                    {
                        continue;
                    }

                    using ( var versionKey = key.OpenSubKey( versionName ) )
                    {
                        // A missing integration key or value leaves classId at its default, and
                        // the installation is still listed.
                        Guid classId;
                        using ( var integrationKey = versionKey.OpenSubKey( "NIProduct.Integration" ) )
                        {
                            Guid.TryParse( (string)integrationKey?.GetValue( "LVNXGHeadlessApplication" ), out classId );
                        }
                        
                        // These paths are written when LabVIEW finish installation, unlike the version subkey further up.
                        var installPath = (string)versionKey.GetValue( "Path" );
                        var niPath = (string)versionKey.GetValue( "NIPath" );

                        var installationInfo = new LabVIEWNXGInstallationInfo( softwareVersion, classId, installPath, niPath );
                        installations.Add( installationInfo );
                    }
                }
            }

            return installations;
        }

        /// <summary>
        /// In Lazy's default mode, FindInstalledVersions runs at most once across threads, and any
        /// exception it throws is cached.
        /// </summary>
        private readonly Lazy<HashSet<LabVIEWNXGInstallationInfo>> _installedVersions = new Lazy<HashSet<LabVIEWNXGInstallationInfo>>( FindInstalledVersions );
    }

    internal static class RegistryLookupExtensions
    {
        /// <summary>
        /// Result will be Guid.Empty if not found.
        /// </summary>
        public static Guid GetHighestInstalledVersionClassId( this IRegistryLookup registryLookup ) =>
            registryLookup.GetHighestInstalledNxgVersion( )?.ComServerClassId ?? Guid.Empty;

        /// <summary>
        /// Result will be null if installation not found.
        /// </summary>
        public static LabVIEWNXGInstallationInfo GetHighestInstalledNxgVersion( this IRegistryLookup registryLookup ) =>
            registryLookup.InstalledNXGVersions.OrderByDescending( i => i.ProductVersion ).FirstOrDefault( );
    }
}
