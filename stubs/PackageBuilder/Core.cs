// Stand-in for NI Package Builder (the host program): feature toggles, the editor's icons and its window helpers.
// A toggle exposed with CodeReadiness.Release is on. The window helpers and icons touch WPF, which runs only on Windows.
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using NationalInstruments.Core;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.Core
{
    /// <summary>
    /// How ready the code behind a feature toggle is.
    /// </summary>
    public enum CodeReadiness
    {
        Development,
        Preview,
        Release
    }

    /// <summary>
    /// Window chrome of the host's dialogs. The host turns the caption buttons off through Win32; this stand-in leaves
    /// the window as it is.
    /// </summary>
    public static class NativeWindowMethods
    {
        public static void SetMinimizeWindowEnabledState(Window window, bool enabled)
        {
        }

        public static void SetMaximizeWindowEnabledState(Window window, bool enabled)
        {
        }
    }

    /// <summary>
    /// Visual tree helpers.
    /// </summary>
    public static class VisualTreeExtensions
    {
        public static DependencyObject GetOriginalSource(this RoutedEventArgs e) => e.OriginalSource as DependencyObject;

        /// <summary>
        /// Gets the nearest ancestor of <paramref name="element"/>, itself included, of type <typeparamref name="T"/>, searching no higher than <paramref name="stopAt"/>.
        /// </summary>
        public static T GetParentOfType<T>(this DependencyObject element, DependencyObject stopAt)
            where T : DependencyObject
        {
            for (var current = element; current != null && current != stopAt; current = VisualTreeHelper.GetParent(current))
            {
                if (current is T match)
                {
                    return match;
                }
            }

            return null;
        }
    }
}

namespace NationalInstruments.FeatureToggles
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExportFeatureTogglesAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ExposeFeatureToggleAttribute : Attribute
    {
        public ExposeFeatureToggleAttribute(string category, string description, string name, CodeReadiness readiness)
        {
            Category = category;
            Description = description;
            Name = name;
            Readiness = readiness;
        }

        public string Category { get; }

        public string Description { get; }

        public string Name { get; }

        public CodeReadiness Readiness { get; }
    }

    public sealed class FeatureToggleValueCache
    {
        internal FeatureToggleValueCache(bool isEnabled)
        {
            IsEnabled = isEnabled;
        }

        public bool IsEnabled { get; }
    }

    /// <summary>
    /// Base of a class that exposes feature toggles.
    /// </summary>
    public abstract class FeatureTogglesProvider<T>
    {
        /// <summary>
        /// Gets the value of the toggle named <paramref name="name"/>: on when <typeparamref name="T"/> exposes it as released.
        /// </summary>
        protected static FeatureToggleValueCache CreateFeatureToggleValueCache(string name)
        {
            var toggle = typeof(T).GetCustomAttributes<ExposeFeatureToggleAttribute>().FirstOrDefault(t => t.Name == name);
            return new FeatureToggleValueCache(toggle?.Readiness == CodeReadiness.Release);
        }
    }
}

namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    /// The icon of a document.
    /// </summary>
    public sealed class DocumentIcon
    {
        public DocumentIcon(ImageSource imageSource)
        {
            ImageSource = imageSource;
        }

        public ImageSource ImageSource { get; }
    }

    /// <summary>
    /// Finds the icons of distribution items.
    /// </summary>
    public class IconHelper
    {
        public DocumentIcon GetIconForDocument(IDistributionItem item) => new DocumentIcon(typeof(IconHelper).LoadImage("Resources/Images/IconsFromTechComm/Document.ico"));
    }

    public static class ImageLoader
    {
        /// <summary>
        /// Loads an image from the resources of the assembly of <paramref name="type"/>.
        /// </summary>
        public static ImageSource LoadImage(this Type type, string path) =>
            new BitmapImage(new Uri($"pack://application:,,,/{type.Assembly.GetName().Name};component/{path}"));
    }
}
