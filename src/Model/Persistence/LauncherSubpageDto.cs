using System.Runtime.Serialization;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model.Persistence
{
    /// <summary>
    /// The LauncherSubpage Dto.
    /// </summary>
    /// <seealso cref="LauncherContentDto" />
    [DataContract(IsReference = true, Name = "LauncherSubpage")]
    internal sealed class LauncherSubpageDto : LauncherContentDto
    {
    }
}
