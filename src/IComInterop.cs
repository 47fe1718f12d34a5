/*
 * Abstracts COM object creation by class id, reporting the HRESULT through an out parameter.
 */
using System;
using System.Runtime.InteropServices;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.NIProduct.Integration.Interfaces;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG
{
    public interface IComInterop
    {
        object ComCreateInstance(Guid classId, out uint hResult);
    }
}
