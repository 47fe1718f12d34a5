/*
 * Abstracts the publish dialog so callers depend only on its modal result.
 */
using NationalInstruments.PackageBuilder.Engine.Models;
using NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Design
{
    internal interface IPublishExamplesToNXGDialog
    {
        /// <summary>
        /// The result is nullable, so callers must handle null as well as true and false.
        /// </summary>
        bool? ShowDialog();
    }
}
