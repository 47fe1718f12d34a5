// Stand-in for NI Package Builder (the host program): its path helpers. The host is a Windows program, so they treat
// '\' and '/' alike and compare paths ignoring case; they build paths with this platform's separator.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Path operations on long paths.
    /// </summary>
    public static class NiLongPath
    {
        public static readonly char DirectorySeparatorChar = Path.DirectorySeparatorChar;

        public static readonly char AltDirectorySeparatorChar = Path.DirectorySeparatorChar == '/' ? '\\' : '/';

        internal static readonly char[] Separators = { '\\', '/' };

        public static string Combine(params string[] parts)
        {
            var result = string.Empty;
            foreach (var part in parts.Where(p => !string.IsNullOrEmpty(p)))
            {
                if (result.Length == 0 || IsPathRooted(part))
                {
                    result = part;
                }
                else
                {
                    result = Separators.Contains(result[result.Length - 1]) ? result + part : result + DirectorySeparatorChar + part;
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the folder of <paramref name="path"/>: empty when it has none, null when it is a root.
        /// </summary>
        public static string GetDirectoryName(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }

            var rootLength = GetRootLength(path);
            var index = path.LastIndexOfAny(Separators);
            if (path.Length <= rootLength)
            {
                return null;
            }

            if (index < 0)
            {
                return string.Empty;
            }

            return index < rootLength ? path.Substring(0, rootLength) : path.Substring(0, index);
        }

        public static string GetFileName(string path) => path?.Substring(path.LastIndexOfAny(Separators) + 1);

        public static string GetExtension(string path)
        {
            var fileName = GetFileName(path);
            var index = fileName?.LastIndexOf('.') ?? -1;
            return index < 0 ? string.Empty : fileName.Substring(index);
        }

        public static string GetFileNameWithoutExtension(string path)
        {
            var fileName = GetFileName(path);
            var index = fileName?.LastIndexOf('.') ?? -1;
            return index < 0 ? fileName : fileName.Substring(0, index);
        }

        public static bool IsPathRooted(string path) => GetRootLength(path) > 0;

        private static int GetRootLength(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return 0;
            }

            if (Separators.Contains(path[0]))
            {
                return 1;
            }

            if (path.Length >= 2 && path[1] == ':' && char.IsLetter(path[0]))
            {
                return path.Length >= 3 && Separators.Contains(path[2]) ? 3 : 2;
            }

            return 0;
        }
    }

    /// <summary>
    /// Path comparisons.
    /// </summary>
    public static class PathExtensions
    {
        public static bool PathEquals(this string path, string other)
        {
            if (path == null || other == null)
            {
                return path == other;
            }

            return string.Equals(Normalize(path), Normalize(other), StringComparison.OrdinalIgnoreCase);
        }

        public static bool PathStartsWith(this string path, string prefix) =>
            path != null && prefix != null && Unify(path).StartsWith(Unify(prefix), StringComparison.OrdinalIgnoreCase);

        public static bool PathEndsWith(this string path, string suffix) =>
            path != null && suffix != null && Unify(path).EndsWith(Unify(suffix), StringComparison.OrdinalIgnoreCase);

        public static bool HasExtensionMatching(this string path, string extension) =>
            string.Equals(NiLongPath.GetExtension(path), extension, StringComparison.OrdinalIgnoreCase);

        public static string FormatUserText(this string format, params object[] arguments) => string.Format(CultureInfo.CurrentCulture, format, arguments);

        private static string Unify(string path) => path.Replace('\\', '/');

        private static string Normalize(string path)
        {
            var unified = Unify(path);
            return unified.Length > 1 ? unified.TrimEnd('/') : unified;
        }
    }

    /// <summary>
    /// The folders of a path; <see cref="LeafSegment"/> is its last part.
    /// </summary>
    public sealed class PathSegmentCollection : IEnumerable<PathSegment>
    {
        private readonly List<PathSegment> _folders;

        public PathSegmentCollection(string path)
        {
            var names = path.Split(NiLongPath.Separators, StringSplitOptions.RemoveEmptyEntries);
            _folders = names.Take(names.Length - 1).Select(name => new PathSegment(name)).ToList();
            LeafSegment = new PathSegment(names.LastOrDefault());
        }

        public PathSegment LeafSegment { get; }

        public IEnumerator<PathSegment> GetEnumerator() => _folders.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class PathSegment
    {
        public PathSegment(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}

namespace NationalInstruments.Core.IO
{
    using NationalInstruments.PackageBuilder.Engine;

    public static class LongPath
    {
        public static string GetFileName(string path) => NiLongPath.GetFileName(path);
    }
}
