using System.Runtime.Serialization;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model.Persistence
{
    /// <summary>
    /// The LauncherRoot Dto.
    /// </summary>
    /// <seealso cref="LauncherContentDto" />
    [DataContract(IsReference = true, Name = "LauncherRoot")]
    internal sealed class LauncherRootDto : LauncherContentDto
    {
    }
}
