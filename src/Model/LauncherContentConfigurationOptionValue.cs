/*
 * Wraps a launcher content tree as a custom configuration option value. Cloning the option copies
 * the entire tree, while the get and set accessors pass the stored root node through unchanged.
 */
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model
{
    /// <summary>
    /// Simple implementation of the LauncherContent configuration option value, with deep copy construction.
    /// </summary>
    internal sealed class LauncherContentConfigurationOptionValue : CustomConfigurationOptionValue,
        ILauncherContentConfigurationOptionValue
    {
        public LauncherContentConfigurationOptionValue(ILauncherContent value)
        {
            Value = value;
        }

        public LauncherContentConfigurationOptionValue(LauncherContentConfigurationOptionValue other)
        {
            // Clone(true) copies the full child tree, so edits to the cloned option never reach
            // the original's content.
            Value = other.Value.Clone(true);
        }

        public ILauncherContent Value { get; set; }

        public override IConfigurationOptionValue Clone()
        {
            return new LauncherContentConfigurationOptionValue(this);
        }

        public override object GetValue()
        {
            return Value;
        }

        public override void SetValue(object value)
        {
            // A value that is not ILauncherContent throws InvalidCastException, while null is
            // stored as null.
            Value = (ILauncherContent)value;
        }
    }
}
