using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model
{
    /// <summary>
    /// Our custom <see cref="IConfigurationOptionValue"/> for the Publish Examples to NXG. This
    /// option holds a reference content that we are going to use to create categories and subpages.
    /// We need to add an interface with the proper generics to make the serialization work and also
    /// implement the ICustomConfigurationOptionValue interface so that this object is considered a
    /// custom object and will be serialized.
    /// </summary>
    internal interface ILauncherContentConfigurationOptionValue : ICustomConfigurationOptionValue
    {
        /// <summary>
        /// Holds the whole launcher tree as one value: a single root content and, through it, its
        /// Children.
        /// </summary>
        ILauncherContent Value { get; set; }
    }
}
