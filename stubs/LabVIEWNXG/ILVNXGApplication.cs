// Stand-in for LabVIEW NXG's automation interfaces (NationalInstruments.NIProduct.Integration.Interfaces):
// the members that the plugin calls, and no more. The stand-in NXG in stubs/LabVIEWNXGStandIn implements them.
using System;
using System.Runtime.InteropServices;

namespace NationalInstruments.NIProduct.Integration.Interfaces
{
    /// <summary>
    /// A running LabVIEW NXG, reached over COM.
    /// </summary>
    [Guid("6E3A3B2C-5D1F-4C59-9E27-0C4E1A8B7F10")]
    public interface ILVNXGApplication
    {
        ILVNXGProject OpenProject(string projectPath);

        object GetPlugin(string pluginTypeName);

        void RegisterClientProcessId(int processId);
    }

    /// <summary>
    /// A project opened by <see cref="ILVNXGApplication.OpenProject"/>.
    /// </summary>
    public interface ILVNXGProject
    {
        bool IsValid { get; }

        ILVNXGProjectItems GetProjectItems();

        void CloseProject();
    }

    public interface ILVNXGProjectItems
    {
        int Count { get; }

        ILVNXGProjectItem GetItem(int index);
    }

    public interface ILVNXGProjectItem
    {
        string Path { get; }
    }
}
