using System.Runtime.Serialization;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model.Persistence
{
    /// <summary>
    /// The LauncherCategory Dto.
    /// </summary>
    /// <seealso cref="LauncherContentDto" />
    [DataContract(IsReference = true, Name = "LauncherCategory")]
    internal sealed class LauncherCategoryDto : LauncherContentDto
    {
    }
}
