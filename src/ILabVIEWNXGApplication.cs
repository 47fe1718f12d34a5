/*
 * Holds an application reference plus lazily created references keyed by product version, and is
 * disposable.
 */
using System;
using System.Collections.Generic;
using NationalInstruments.NIProduct.Integration.Interfaces;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG
{
    public interface ILabVIEWNXGApplication : IDisposable
    {
        ILVNXGApplication LVNXGApplicationReference { get; }
        IDictionary<Version, Lazy<ILVNXGApplication>> VersionedAppReferences { get; }
    }
}
