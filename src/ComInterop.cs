/*
 * Wraps the ole32 CoCreateInstance call so a COM object can be created by class ID, asking for
 * IUnknown and handing back the raw HRESULT with the object.
 */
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
            Guid iid = ComConstants.IID_IUnknown;
            // The HRESULT is returned rather than thrown, so callers must check it themselves.
            hResult = CoCreateInstance(ref classId, null, (uint)CLSCTX.ACTIVATE_LOCAL_64_BIT_SERVER, ref iid, out object comObject);
            return comObject;
        }
    }
}
