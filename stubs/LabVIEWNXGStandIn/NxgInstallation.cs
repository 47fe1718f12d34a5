// Stand-in for LabVIEW NXG's installer and for COM's activation of its server. The installer writes an installation into
// the registry where the plugin's RegistryLookup reads it; the activation finds the installation folder of a class under
// HKCR\CLSID\{class id}\LocalServer32 and starts a stand-in NXG there, or answers REGDB_E_CLASSNOTREG.
using System;
using System.IO;
using Microsoft.Win32;
using NationalInstruments.NIProduct.Integration.Interfaces;
using NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG;

namespace LabVIEWNXG.StandIn
{
    public static class NxgInstaller
    {
        public const string NxgKeyPath = @"SOFTWARE\National Instruments\LabVIEW NXG";

        public const string ServerFileName = "LabVIEWNXG.exe";

        /// <summary>
        /// The type library of NXG's automation interfaces.
        /// </summary>
        public static readonly Guid TypeLibId = new Guid("A4491916-BA17-459C-A8F6-B8A52E9BCB23");

        /// <summary>
        /// Installs LabVIEW NXG <paramref name="version"/> in <paramref name="installPath"/>; a null path or NIPath is left unwritten.
        /// </summary>
        /// <returns>The class id of the installation's COM server.</returns>
        public static Guid Install(Version version, string installPath, string niPath)
        {
            var classId = Guid.NewGuid();
            using (var versionKey = Registry.LocalMachine.CreateSubKey($@"{NxgKeyPath}\{version}"))
            using (var integrationKey = versionKey.CreateSubKey("NIProduct.Integration"))
            {
                SetValueIfNotNull(versionKey, "Path", installPath);
                SetValueIfNotNull(versionKey, "NIPath", niPath);
                integrationKey.SetValue("LVNXGHeadlessApplication", classId.ToString("B"));
            }

            using (var interfaceKey = Registry.ClassesRoot.CreateSubKey($@"Interface\{typeof(ILVNXGApplication).GUID:B}\TypeLib"))
            {
                interfaceKey.SetValue(null, TypeLibId.ToString("B"));
            }

            if (installPath != null)
            {
                Directory.CreateDirectory(installPath);
                using (var serverKey = Registry.ClassesRoot.CreateSubKey($@"CLSID\{classId:B}\LocalServer32"))
                {
                    serverKey.SetValue(null, Path.Combine(installPath, ServerFileName));
                }
            }

            return classId;
        }

        /// <summary>
        /// Removes every installation, the automation interfaces and the COM servers' classes.
        /// </summary>
        public static void UninstallAll()
        {
            Registry.LocalMachine.DeleteSubKeyTree(NxgKeyPath, false);
            Registry.ClassesRoot.DeleteSubKeyTree($@"Interface\{typeof(ILVNXGApplication).GUID:B}", false);
            Registry.ClassesRoot.DeleteSubKeyTree("CLSID", false);
        }

        private static void SetValueIfNotNull(RegistryKey key, string name, string value)
        {
            if (value != null)
            {
                key.SetValue(name, value);
            }
        }
    }

    /// <summary>
    /// COM's activation of NXG's server: starts the NXG installed for a class id.
    /// </summary>
    public sealed class NxgComInterop : IComInterop
    {
        public const uint REGDB_E_CLASSNOTREG = 0x80040154;

        public object ComCreateInstance(Guid classId, out uint hResult)
        {
            using (var serverKey = Registry.ClassesRoot.OpenSubKey($@"CLSID\{classId:B}\LocalServer32"))
            {
                if (!(serverKey?.GetValue(null) is string serverPath))
                {
                    hResult = REGDB_E_CLASSNOTREG;
                    return null;
                }

                hResult = 0;
                // The server file named under LocalServer32 is never started or checked here,
                // unlike COM, which runs that executable to activate the class.
                return new NxgApplication(Path.GetDirectoryName(serverPath));
            }
        }
    }
}
