/*
 * Describes one installed NXG version by its product version, COM server class ID, install path
 * and NI path. Equality compares all four values, with the two paths compared through PathEquals
 * rather than plain string equality. The == and != operators use the same logic.
 */
using NationalInstruments.PackageBuilder.Engine;
using System;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG
{
    public class LabVIEWNXGInstallationInfo : IEquatable<LabVIEWNXGInstallationInfo>
    {
        public LabVIEWNXGInstallationInfo(Version productVersion, Guid comServerClassId, string installPath, string niPath)
        {
            ProductVersion = productVersion;
            ComServerClassId = comServerClassId;
            InstallPath = installPath;
            NIPath = niPath;
        }

        public Version ProductVersion { get; }

        public Guid ComServerClassId { get; }

        public string InstallPath { get; }

        public string NIPath { get; }

        /// <summary>
        /// Versions are compared with the static object.Equals, so two null versions count as
        /// equal.
        /// </summary>
        public bool Equals(LabVIEWNXGInstallationInfo other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return
                Equals(ProductVersion, other.ProductVersion) &&
                ComServerClassId.Equals(other.ComServerClassId) &&
                PathExtensions.PathEquals(InstallPath, other.InstallPath) &&
                PathExtensions.PathEquals(NIPath, other.NIPath);
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // The runtime types must match exactly, so a derived instance never equals a base
            // instance through this overload.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((LabVIEWNXGInstallationInfo)obj);
        }

        /// <summary>
        /// Hashes only ProductVersion, which stays consistent with Equals because equal objects
        /// always share a version. Records with the same version but different paths share a hash
        /// yet still compare unequal.
        /// </summary>
        public override int GetHashCode()
        {
            return ProductVersion != null ? ProductVersion.GetHashCode() : 0;
        }

        /// <summary>
        /// The static object.Equals treats two nulls as equal and a single null as unequal;
        /// otherwise it calls the Equals override.
        /// </summary>
        public static bool operator ==(LabVIEWNXGInstallationInfo left, LabVIEWNXGInstallationInfo right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(LabVIEWNXGInstallationInfo left, LabVIEWNXGInstallationInfo right)
        {
            return !Equals(left, right);
        }
    }
}
