using System.Runtime.Serialization;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model.Persistence
{
    /// <summary>
    /// The LauncherPage Dto.
    /// </summary>
    /// <seealso cref="LauncherContentDto" />
    [DataContract(IsReference = true, Name = "LauncherPage")]
    internal sealed class LauncherPageDto : LauncherContentDto
    {
    }
}
