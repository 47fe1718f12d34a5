/*
 * Flattens a launcher view-model subtree into a sequence, so that work such as tooltip refreshes
 * can reach every node below a given one.
 */
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.PackageBuilder.Engine.Models;
using NationalInstruments.PackageBuilder.ErrorCodes;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Design
{
    internal static class LauncherContentViewModelExtensions
    {
        public static IEnumerable<LauncherContentViewModel> GetSelfAndDescendants(this LauncherContentViewModel itemViewModel)
        {
            Verifier.VerifyArgumentIsNotNull(itemViewModel, nameof(itemViewModel));

            // The sequence is lazy and pre-order. For a root with children A (which has child C)
            // and B, the order is root, A, C, B.
            return itemViewModel.ToEnumerable().Concat(itemViewModel.Children.SelectMany(i => i.GetSelfAndDescendants()));
        }
    }
}
