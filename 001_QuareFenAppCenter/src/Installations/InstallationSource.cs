/*
 * Describes one installable product: a package identity, the names of its protocols, configuration
 * data and initialization wait handle, and an optional list of child sources. Equality and hashing
 * use only the package family name, so two sources built over the same package compare equal
 * whatever their names or children.
 */
using System;
using System.Collections.Generic;

namespace QuareFen.AppCenter.Installations
{
    public class InstallationSource
    {
        public InstallationSource(
            PackageInfo packageInfo,
            string name,
            string protocolName,
            string serviceHostProtocolName,
            string installConfigurationDataName,
            string serviceHostInitializedEventWaitHandleName,
            IReadOnlyList<InstallationSource> children = null)
        {
            this.PackageInfo = packageInfo;
            this.Name = name;
            this.ProtocolName = protocolName;
            this.ServiceHostProtocolName = serviceHostProtocolName;
            this.InstallConfigurationDataName = installConfigurationDataName;
            this.ServiceHostInitializedEventWaitHandleName = serviceHostInitializedEventWaitHandleName;
            // A null children argument becomes an empty array, so callers can enumerate Children
            // without a null check.
            this.Children = children ?? Array.Empty<InstallationSource>();
        }

        public PackageInfo PackageInfo { get; }

        public string Name { get; }

        public string ProtocolName { get; }

        public string ServiceHostProtocolName { get; }

        public string InstallConfigurationDataName { get; }

        public string ServiceHostInitializedEventWaitHandleName { get; }

        public IReadOnlyList<InstallationSource> Children { get; }

        public override bool Equals(object obj)
        {
            var installationSource = obj as InstallationSource;

            // Only PackageInfo.FamilyName is compared, so a snapshot and the source it copies are
            // equal even when their Children differ. A null PackageInfo on either side makes this
            // throw.
            return installationSource == null ? false : this.PackageInfo.FamilyName == installationSource.PackageInfo.FamilyName;
        }

        public override int GetHashCode()
        {
            // Hashes the same field Equals compares, so hash-based sets and dictionaries agree
            // with equality.
            return this.PackageInfo.FamilyName.GetHashCode();
        }

        /// <summary>
        /// Object.Equals handles null on either side before calling the override, so null == null
        /// is true and this operator is not re-entered.
        /// </summary>
        public static bool operator ==(InstallationSource left, InstallationSource right) => Object.Equals(left, right);

        public static bool operator !=(InstallationSource left, InstallationSource right) => !Object.Equals(left, right);
    }
}
