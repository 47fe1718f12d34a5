/*
 * Declares no members beyond ILauncherContent; code can only tell it apart by its type.
 */
namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model
{
    internal interface ILauncherCategory : ILauncherContent
    {
    }
}
