using System;
using System.Collections.Generic;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Logging;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG
{
    /// <summary>
    /// Interface for a helper class used to lookup information in the registry needed at runtime.
    /// </summary>
    public interface IRegistryLookup
    {
        /// <summary>
        /// Returns enumerable of <see cref="LabVIEWNXGInstallationInfo"/>
        /// </summary>
        IEnumerable<LabVIEWNXGInstallationInfo> InstalledNXGVersions { get; }

        /// <summary>
        /// Checks if the interface associated with the passed GUID is found in registry to indicate NXG integration support
        /// </summary>
        bool ValidateRegistryForComInterface(Guid interfaceGuid);
    }
}
