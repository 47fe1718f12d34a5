/*
 * Turns a string into true when it contains at least one non-whitespace character, for use as an
 * enabled state; converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Design
{
    internal class StringToEnabledConverter : IValueConverter
    {
        /// <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // For example, null, "" and "   " give false, while " a " gives true; a non-string
            // value makes the cast throw.
            return !String.IsNullOrWhiteSpace((string)value);
        }

        /// <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
