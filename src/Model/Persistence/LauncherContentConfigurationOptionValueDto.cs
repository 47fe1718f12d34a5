/*
 * Carries a launcher content option value for serialization, with the whole launcher tree held in
 * Value as a LauncherContentDto.
 */
using System.Runtime.Serialization;
using NationalInstruments.NIProduct.Integration.Interfaces;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;
using NationalInstruments.PackageBuilder.Engine.Models.Dtos;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model.Persistence
{
    /// <summary>
    /// IsReference writes each object once with an id and writes later uses as references to that
    /// id.
    /// </summary>
    [DataContract(IsReference = true, Name = "LauncherContentConfigurationOptionValue")]
    internal sealed class LauncherContentConfigurationOptionValueDto : CustomConfigurationOptionValueDto
    {
        #region Properties
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        [DataMember]
        public LauncherContentDto Value { get; set; }
        #endregion Properties
    }
}
