// Stand-in for LabVIEW NXG's automation interfaces (NationalInstruments.NIProduct.Integration.Interfaces):
// the launcher and its content, as the plugin calls them.
using System;
using System.Collections;

namespace NationalInstruments.NIProduct.Integration.Interfaces
{
    /// <summary>
    /// The kinds of launcher content; the root has none.
    /// </summary>
    [Flags]
    public enum ILVNXGLauncherContentKinds
    {
        Page = 1,
        Subpage = 2,
        Category = 4,
        LeafItem = 8,
        All = Page | Subpage | Category | LeafItem
    }

    /// <summary>
    /// The launcher plugin of LabVIEW NXG, handed out by <see cref="ILVNXGApplication.GetPlugin"/>.
    /// </summary>
    public interface ILVNXGLauncher
    {
        ILVNXGLauncherContent GetLauncherContent(ILVNXGLauncherContentKinds kinds);

        void GenerateContentDefinitionFileForSubpage(ILVNXGLauncherSubpage subpage, string filePath, bool overwrite);
    }

    public interface ILVNXGLauncherContentCollection : IEnumerable
    {
    }

    public interface ILVNXGLauncherContent
    {
        Guid Identifier { get; }

        string DisplayName { get; }

        string Description { get; }

        ILVNXGLauncherContentKinds Kind { get; }

        ILVNXGLauncherContent Parent { get; }

        ILVNXGLauncherContentCollection Children { get; }

        ILVNXGLauncherContent FindChildContent(Guid identifier, bool recurse);

        double Weight { get; }
    }

    public interface ILVNXGLauncherPage : ILVNXGLauncherContent
    {
    }

    public interface ILVNXGLauncherSubpage : ILVNXGLauncherContent
    {
        ILVNXGLauncherContentCollection Leaves { get; }

        ILVNXGLauncherContentCollection Categories { get; }
    }

    public interface ILVNXGLauncherCategoryItem : ILVNXGLauncherContent
    {
        string Author { get; }

        string Synonyms { get; }

        ILVNXGLauncherContentCollection Leaves { get; }

        ILVNXGLauncherContentCollection Categories { get; }
    }

    public interface ILVNXGLauncherLeafItem : ILVNXGLauncherContent
    {
        string Author { get; }

        string Synonyms { get; }

        string FilePath { get; }
    }
}
