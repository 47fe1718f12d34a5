using System.Runtime.Serialization;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model.Persistence
{
    /// <summary>
    /// The LauncherLeaf Dto.
    /// </summary>
    /// <seealso cref="LauncherContentDto" />
    [DataContract(IsReference = true, Name = "LauncherLeaf")]
    internal sealed class LauncherLeafDto : LauncherContentDto
    {
        #region Properties
        /// <summary>
        /// Gets or sets the destination relative path.
        /// </summary>
        /// <value>The destination relative path.</value>
        [DataMember(Order = 0, EmitDefaultValue = false)]
        public string DestinationRelativePath { get; set; }
        #endregion Properties
    }
}
