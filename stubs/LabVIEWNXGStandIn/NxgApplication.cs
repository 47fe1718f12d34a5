// Stand-in for LabVIEW NXG, the program that the plugin automates over COM. It reads a .lvproject as plain XML:
// <Item Path="..."/> for the items inside the project folder, <Link Path="..."/> for those outside it, each path
// relative to the project folder. A project it can't read throws a COMException with HResult 0xA0040201.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Linq;
using NationalInstruments.NIProduct.Integration.Interfaces;

namespace LabVIEWNXG.StandIn
{
    /// <summary>
    /// A running LabVIEW NXG, installed in <see cref="InstallationFolder"/>.
    /// </summary>
    public sealed class NxgApplication : ILVNXGApplication, IDisposable
    {
        public const int FailedToLoadDocument = unchecked((int)0xA0040201);

        private readonly NxgLauncher _launcher;

        public NxgApplication(string installationFolder)
        {
            InstallationFolder = installationFolder;
            _launcher = new NxgLauncher(installationFolder);
        }

        public string InstallationFolder { get; }

        public int? ClientProcessId { get; private set; }

        public bool IsDisposed { get; private set; }

        public ILVNXGProject OpenProject(string projectPath)
        {
            VerifyNotDisposed();
            XDocument document;
            try
            {
                document = XDocument.Load(projectPath);
            }
            catch (XmlException e)
            {
                throw new COMException($"Failed to load the document {projectPath}: {e.Message}", FailedToLoadDocument);
            }

            var projectFolder = Path.GetDirectoryName(Path.GetFullPath(projectPath));
            var paths = document.Root.Elements()
                .Where(element => element.Name == "Item" || element.Name == "Link")
                .Select(element => Path.GetFullPath(Path.Combine(projectFolder, ((string)element.Attribute("Path")).Replace('\\', Path.DirectorySeparatorChar))));
            return new NxgProject(paths.ToList());
        }

        /// <summary>
        /// Gets the plugin of NXG named by its type's assembly-qualified name; the launcher is the only one.
        /// </summary>
        public object GetPlugin(string pluginTypeName)
        {
            VerifyNotDisposed();
            var type = Type.GetType(pluginTypeName);
            return type != null && type.IsInstanceOfType(_launcher) ? _launcher : null;
        }

        public void RegisterClientProcessId(int processId)
        {
            VerifyNotDisposed();
            ClientProcessId = processId;
        }

        public void Dispose()
        {
            IsDisposed = true;
        }

        private void VerifyNotDisposed()
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException(nameof(NxgApplication));
            }
        }

        private sealed class NxgProject : ILVNXGProject, ILVNXGProjectItems
        {
            private readonly IReadOnlyList<string> _paths;

            public NxgProject(IReadOnlyList<string> paths)
            {
                _paths = paths;
            }

            public bool IsValid { get; private set; } = true;

            public int Count => _paths.Count;

            public ILVNXGProjectItems GetProjectItems() => this;

            public ILVNXGProjectItem GetItem(int index) => new NxgProjectItem(_paths[index]);

            public void CloseProject()
            {
                IsValid = false;
            }
        }

        private sealed class NxgProjectItem : ILVNXGProjectItem
        {
            public NxgProjectItem(string path)
            {
                Path = path;
            }

            public string Path { get; }
        }
    }
}
