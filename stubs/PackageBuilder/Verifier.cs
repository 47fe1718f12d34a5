// Stand-in for NI Package Builder (the host program): argument checks and the LINQ helpers the plugin calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments
{
    /// <summary>
    /// Argument checks.
    /// </summary>
    public static class Verifier
    {
        public static void VerifyArgumentIsNotNull(object argument, string parameterName)
        {
            if (argument == null)
            {
                throw new ArgumentNullException(parameterName);
            }
        }

        public static void VerifyArgumentIsNotNullOrEmpty(string argument, string parameterName)
        {
            VerifyArgumentIsNotNull(argument, parameterName);
            if (argument.Length == 0)
            {
                throw new ArgumentException("The argument must not be empty.", parameterName);
            }
        }

        /// <summary>
        /// Throws the exception that <paramref name="exceptionGenerator"/> makes when <paramref name="condition"/> is false.
        /// </summary>
        public static void Verify(object subject, bool condition, Func<string, string, Exception> exceptionGenerator, string parameterName, string message)
        {
            if (!condition)
            {
                throw exceptionGenerator(parameterName, message);
            }
        }
    }

    /// <summary>
    /// Makes the exceptions that <see cref="Verifier.Verify"/> throws.
    /// </summary>
    public static class ExceptionGenerator
    {
        public static Exception ArgumentMessage(string parameterName, string message) => new ArgumentException(message, parameterName);
    }

    /// <summary>
    /// LINQ and collection helpers.
    /// </summary>
    public static class EnumerableExtensions
    {
        public static IEnumerable<T> ToEnumerable<T>(this T item)
        {
            yield return item;
        }

        /// <summary>
        /// Gets the only element of <paramref name="source"/>; false when it has none or more than one.
        /// </summary>
        public static bool TryGetSingleElement<T>(this IEnumerable<T> source, out T element)
        {
            element = default;
            using (var enumerator = source.GetEnumerator())
            {
                if (!enumerator.MoveNext())
                {
                    return false;
                }

                var first = enumerator.Current;
                if (enumerator.MoveNext())
                {
                    return false;
                }

                element = first;
                return true;
            }
        }

        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items.ToList())
            {
                collection.Add(item);
            }
        }

        public static bool AllAndNotEmpty<T>(this IEnumerable<T> source, Func<T, bool> predicate) => source.Any() && source.All(predicate);

        public static bool HasExactly<T>(this IEnumerable<T> source, int count) => source.Take(count + 1).Count() == count;

        public static T MinOrDefault<T>(this IEnumerable<T> source, T defaultValue) => source.Any() ? source.Min() : defaultValue;

        public static void EnqueueRange<T>(this Queue<T> queue, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                queue.Enqueue(item);
            }
        }
    }
}
