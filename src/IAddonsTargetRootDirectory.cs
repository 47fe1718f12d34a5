/*
 * Adds the product version of an addons target root, which the presenter compares against a
 * minimum.
 */
using System;
using NationalInstruments.PackageBuilder.Engine;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG
{
    internal interface IAddonsTargetRootDirectory : ITargetRootDirectory
    {
        Version ProductVersion { get; }
    }
}
