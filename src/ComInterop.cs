using System;
using System.Runtime.InteropServices;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG
{
    internal class ComInterop : IComInterop
    {
        [DllImport("ole32.Dll")]
        public static extern uint CoCreateInstance(
            ref Guid clsid,
            [MarshalAs(UnmanagedType.IUnknown)] object inner,
            uint context,
            ref Guid uuid,
            [MarshalAs(UnmanagedType.IUnknown)] out object rReturnedComObject);

        public object ComCreateInstance(Guid classId, out uint hResult)
        {
            const uint CLSCTX_LOCAL_SERVER = 0x00000004;
            const uint CLSCTX_ACTIVATE_64_BIT_SERVER = 0x00080000;

            Guid iid = ComConstants.IID_IUnknown;
            hResult = CoCreateInstance(ref classId, null, CLSCTX_LOCAL_SERVER | CLSCTX_ACTIVATE_64_BIT_SERVER, ref iid, out object comObject);
            return comObject;
        }
    }
}
