using System;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG
{
    /// <summary>
    /// HRESULTs are held as uint so the failure codes, which set the high bit, compare directly
    /// with the uint result from ComCreateInstance.
    /// </summary>
    internal static class ComConstants
    {
        public const uint S_OK = 0;
        public const uint CO_E_SERVER_EXEC_FAILURE = 0x80080005; // A process necessary for the operation could not be started.
        public const uint CO_E_SERVER_STOPPING = 0x80080008; // The server process is shutting down.
        public static readonly Guid IID_IUnknown = new Guid("00000000-0000-0000-C000-000000000046");

        // This is the ID that the CoCreateInstance of an NXG headless instance uses
        public static readonly Guid HeadlessComServerClassId = new Guid("192A44FE-2B2E-411E-8B83-17F548DD9DA6");

        // This is the type library ID for NXG in the registry under HKCR\Typelib
        public static readonly Guid TypeLibId = new Guid("A4491916-BA17-459C-A8F6-B8A52E9BCB23");
    }
}
