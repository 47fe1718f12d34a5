using NationalInstruments.NIProduct.Integration.Interfaces;
using NationalInstruments.PackageBuilder.Engine;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG
{
    internal sealed class LabVIEWNXGApplication : ILabVIEWNXGApplication, IDisposable
    {
        private Lazy<ILVNXGApplication> _applicationReference;

        private IComInterop ComInterop { get; }

        private IRegistryLookup Registry { get; }

        private ILogger Logger { get; }

        public ILVNXGApplication LVNXGApplicationReference => _applicationReference.Value;

        public IDictionary<Version, Lazy<ILVNXGApplication>> VersionedAppReferences { get; }

        public LabVIEWNXGApplication(ILogger logger, IComInterop comInterop, IRegistryLookup registry)
        {
            Logger = logger;
            ComInterop = comInterop;
            Registry = registry;

            // ExecutionAndPublication creates the COM instance at most once even when threads
            // race. A null result from a failed creation is cached too, so there is no later
            // retry.
            _applicationReference = new Lazy<ILVNXGApplication>(
                () => CreateComInstance(Registry.GetHighestInstalledNxgVersion()),
                LazyThreadSafetyMode.ExecutionAndPublication);

            var versionApps = new Dictionary<Version, Lazy<ILVNXGApplication>>();
            // Keyed by ProductVersion; if two installations report the same version, the later one
            // replaces the earlier.
            foreach (LabVIEWNXGInstallationInfo version in Registry.InstalledNXGVersions)
            {
                versionApps[version.ProductVersion] = new Lazy<ILVNXGApplication>(
                    () => CreateComInstance(version),
                    LazyThreadSafetyMode.ExecutionAndPublication);
            }

            VersionedAppReferences = versionApps;
        }

        public void Dispose()
        {
            if (_applicationReference.IsValueCreated && LVNXGApplicationReference is object)
            {
                IDisposable appRef = (IDisposable)LVNXGApplicationReference;

                // The field is swapped for a null-yielding Lazy before disposing, so later reads
                // return null instead of the disposed object.
                _applicationReference = new Lazy<ILVNXGApplication>(() => null);

                appRef.Dispose();
            }

            // Iterates over a copy of the keys because entries are replaced inside the loop.
            foreach (Version version in VersionedAppReferences.Keys.ToList())
            {
                if (VersionedAppReferences[version].IsValueCreated && VersionedAppReferences[version].Value is object)
                {
                    IDisposable appRef = (IDisposable)VersionedAppReferences[version].Value;

                    VersionedAppReferences[version] = new Lazy<ILVNXGApplication>(() => null);

                    appRef.Dispose();
                }
            }

            // Prevent the finalizer of this object from running since we will now manually handle
            // cleanup.
            GC.SuppressFinalize(this);
        }

        private ILVNXGApplication CreateComInstance(LabVIEWNXGInstallationInfo version)
        {
            // A null installation info means NXG is not installed: no COM call is made, and it is
            // logged as not installed.
            bool isNXGInstalled = version != default;

            object comObject = null;
            uint hResult = ComConstants.S_OK;

            if (isNXGInstalled)
            {
                if (!Registry.ValidateRegistryForComInterface(typeof(ILVNXGApplication).GUID))
                {
                    Logger.LogMessage(MessageMetadata.CannotConnectToLabVIEWNXG, Operation.Discovery, Duration.Normal);
                    return null;
                }

                Guid classId = version.ComServerClassId;
                // An installation without its own class id falls back to the shared headless
                // server class.
                if (classId == Guid.Empty)
                {
                    classId = ComConstants.HeadlessComServerClassId;
                }

                // Because Package Builder will be running in a NXG Add-On it will already have the Headless CLSID in HKCU because
                // all add-ons share the same CLSID in HKCU, so add-ons don't need to have the headless CLSID included in their COMClient manifest
                // Other non-addons plugins will need to have the HeadlessCLSID in their COMClient manifest
                comObject = ComInterop.ComCreateInstance(classId, out hResult);

                // We utilize using retries to work around NXG server issues.
                if (hResult == ComConstants.CO_E_SERVER_EXEC_FAILURE ||
                    hResult == ComConstants.CO_E_SERVER_STOPPING)
                {
                    // Yield this thread, and attempt to create the COM instance once more.
                    Thread.Sleep(1);
                    comObject = ComInterop.ComCreateInstance(classId, out hResult);
                }
            }

            if (!isNXGInstalled || (comObject is null) || hResult != ComConstants.S_OK)
            {
                Logger.LogMessage(MessageMetadata.LabVIEWNXGNotInstalled, Operation.Discovery, Duration.Normal);
                return null;
            }

            ILVNXGApplication app = (ILVNXGApplication)comObject;

            // Each new instance is told this process's ID before it is handed out.
            app.RegisterClientProcessId(Process.GetCurrentProcess().Id);

            return app;
        }
    }
}
