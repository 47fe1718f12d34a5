// Stand-in for LabVIEW NXG's launcher plugin. The launcher tree of an installation is kept as XML in Launcher.xml in its
// installation folder; a content definition file is the same XML for one subpage, its categories and leaves.
// Elements: Root, Page, Subpage, Category, Leaf; attributes: Identifier, DisplayName, Description, and FilePath on a leaf.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using NationalInstruments.NIProduct.Integration.Interfaces;

namespace LabVIEWNXG.StandIn
{
    public sealed class NxgLauncher : ILVNXGLauncher
    {
        public const string LauncherFileName = "Launcher.xml";

        private static readonly (string Element, ILVNXGLauncherContentKinds Kind)[] Kinds =
        {
            ("Page", ILVNXGLauncherContentKinds.Page),
            ("Subpage", ILVNXGLauncherContentKinds.Subpage),
            ("Category", ILVNXGLauncherContentKinds.Category),
            ("Leaf", ILVNXGLauncherContentKinds.LeafItem)
        };

        private readonly string _installationFolder;

        public NxgLauncher(string installationFolder)
        {
            _installationFolder = installationFolder;
        }

        /// <summary>
        /// Reads the launcher tree of the installation, keeping the content of the given kinds.
        /// </summary>
        public ILVNXGLauncherContent GetLauncherContent(ILVNXGLauncherContentKinds kinds)
        {
            var path = Path.Combine(_installationFolder, LauncherFileName);
            var root = File.Exists(path) ? XDocument.Load(path).Root : new XElement("Root");
            return Read(root, null, kinds);
        }

        public void GenerateContentDefinitionFileForSubpage(ILVNXGLauncherSubpage subpage, string filePath, bool overwrite)
        {
            if (!overwrite && File.Exists(filePath))
            {
                throw new IOException($"The content definition file {filePath} exists.");
            }

            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            new XDocument(Write(subpage)).Save(filePath);
        }

        private static XElement Write(ILVNXGLauncherContent content)
        {
            var element = new XElement(
                Kinds.FirstOrDefault(k => k.Kind == content.Kind).Element ?? "Root",
                new XAttribute("Identifier", content.Identifier),
                content.DisplayName == null ? null : new XAttribute("DisplayName", content.DisplayName),
                content.Description == null ? null : new XAttribute("Description", content.Description),
                content is ILVNXGLauncherLeafItem leaf && leaf.FilePath != null ? new XAttribute("FilePath", leaf.FilePath) : null);
            element.Add(content.Children.Cast<ILVNXGLauncherContent>().Select(Write));
            return element;
        }

        private static LauncherContent Read(XElement element, LauncherContent parent, ILVNXGLauncherContentKinds kinds)
        {
            var kind = Kinds.FirstOrDefault(k => k.Element == element.Name.LocalName).Kind;
            LauncherContent content;
            switch (kind)
            {
                case ILVNXGLauncherContentKinds.Page: content = new LauncherPage(); break;
                case ILVNXGLauncherContentKinds.Subpage: content = new LauncherSubpage(); break;
                case ILVNXGLauncherContentKinds.Category: content = new LauncherCategory(); break;
                case ILVNXGLauncherContentKinds.LeafItem: content = new LauncherLeaf { FilePath = (string)element.Attribute("FilePath") }; break;
                default: content = new LauncherContent(); break;
            }

            content.Identifier = (Guid?)element.Attribute("Identifier") ?? Guid.Empty;
            content.DisplayName = (string)element.Attribute("DisplayName");
            content.Description = (string)element.Attribute("Description");
            content.Kind = kind;
            content.Parent = parent;
            content.Children.AddRange(element.Elements()
                .Where(child => (Kinds.FirstOrDefault(k => k.Element == child.Name.LocalName).Kind & kinds) != 0)
                .Select(child => Read(child, content, kinds)));
            return content;
        }

        private sealed class LauncherContentCollection : List<ILVNXGLauncherContent>, ILVNXGLauncherContentCollection
        {
            public LauncherContentCollection(IEnumerable<ILVNXGLauncherContent> contents)
                : base(contents)
            {
            }
        }

        private class LauncherContent : ILVNXGLauncherContent
        {
            public Guid Identifier { get; set; }

            public string DisplayName { get; set; }

            public string Description { get; set; }

            public ILVNXGLauncherContentKinds Kind { get; set; }

            public ILVNXGLauncherContent Parent { get; set; }

            public List<ILVNXGLauncherContent> Children { get; } = new List<ILVNXGLauncherContent>();

            ILVNXGLauncherContentCollection ILVNXGLauncherContent.Children => new LauncherContentCollection(Children);

            public double Weight => 0.5;

            public ILVNXGLauncherContent FindChildContent(Guid identifier, bool recurse) =>
                Children.FirstOrDefault(child => child.Identifier == identifier)
                ?? (recurse ? Children.Select(child => child.FindChildContent(identifier, true)).FirstOrDefault(found => found != null) : null);

            protected ILVNXGLauncherContentCollection ChildrenOf(ILVNXGLauncherContentKinds kind) =>
                new LauncherContentCollection(Children.Where(child => child.Kind == kind));
        }

        private sealed class LauncherPage : LauncherContent, ILVNXGLauncherPage
        {
        }

        private sealed class LauncherSubpage : LauncherContent, ILVNXGLauncherSubpage
        {
            public ILVNXGLauncherContentCollection Leaves => ChildrenOf(ILVNXGLauncherContentKinds.LeafItem);

            public ILVNXGLauncherContentCollection Categories => ChildrenOf(ILVNXGLauncherContentKinds.Category);
        }

        private sealed class LauncherCategory : LauncherContent, ILVNXGLauncherCategoryItem
        {
            public string Author { get; set; }

            public string Synonyms { get; set; }

            public ILVNXGLauncherContentCollection Leaves => ChildrenOf(ILVNXGLauncherContentKinds.LeafItem);

            public ILVNXGLauncherContentCollection Categories => ChildrenOf(ILVNXGLauncherContentKinds.Category);
        }

        private sealed class LauncherLeaf : LauncherContent, ILVNXGLauncherLeafItem
        {
            public string Author { get; set; }

            public string Synonyms { get; set; }

            public string FilePath { get; set; }
        }
    }
}
