/*
 * Exposes a list item's distribution item together with the icon helper used to show it.
 */
using NationalInstruments.PackageBuilder.Editor;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Design
{
    internal interface IProjectDistributionItemViewModel
    {
        IconHelper IconHelper { get; }
        IDistributionItem DistributionItem { get; }
    }
}
