/*
 * Combines per-package progress into one overall percentage across an ordered list of installation
 * sources. Each source weighs its child count, or 1 with no children. The constructor maps each
 * package to its index and weight and sums all weights. GetProgressInfo counts earlier sources'
 * weight as done, scales the package's own percentage by its share of the total, and rewrites the
 * state at package boundaries. A package not in the list passes through unchanged.
 */
namespace QuareFen.AppCenter.Installations
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal class InstallationProgressAccumulator : IInstallationProgressAccumulator
    {
        private readonly IReadOnlyList<InstallationSource> installationSources;
        private readonly Dictionary<PackageInfo, PackageProgressInfo> packageInfoToProgressInfoMap;
        private readonly int totalProgressWeight;

        public InstallationProgressAccumulator(IReadOnlyList<InstallationSource> installationSources)
        {
            this.installationSources = installationSources;
            // Throws InvalidOperationException when two sources have equal PackageInfo, so each
            // package resolves to exactly one index.
            this.packageInfoToProgressInfoMap = this.CreateProgressInfoMap(installationSources);
            // An empty list gives a total of zero; GetProgressInfo then finds no package and never
            // divides by it.
            this.totalProgressWeight = this.installationSources.Select(this.GetProgressWeight).Sum();
        }

        private Dictionary<PackageInfo, PackageProgressInfo> CreateProgressInfoMap(IReadOnlyList<InstallationSource> installationSources)
        {
            Dictionary<PackageInfo, PackageProgressInfo> progressInfoMap = new Dictionary<PackageInfo, PackageProgressInfo>();

            for (int i = 0; i < installationSources.Count; i++)
            {
                var installationSource = installationSources[i];
                var packageInfo = installationSource.PackageInfo;

                if (progressInfoMap.ContainsKey(packageInfo))
                {
                    throw new InvalidOperationException("Installation source already exists.");
                }

                progressInfoMap[packageInfo] = new PackageProgressInfo(i, this.GetProgressWeight(installationSource));
            }

            return progressInfoMap;
        }

        private int GetExecutingPackageIndex(PackageInfo packageInfo)
        {
            int packageIndex = -1;

            if (this.packageInfoToProgressInfoMap.TryGetValue(packageInfo, out var packageProgressInfo))
            {
                packageIndex = packageProgressInfo.Index;
            }

            return packageIndex;
        }

        private int GetProgressWeight(InstallationSource installationSource)
        {
            // For example, a source with three children weighs 3, and one with none weighs 1.
            return installationSource.Children.Count > 0 ?
                installationSource.Children.Count :
                1;
        }

        /// <summary>
        /// Sums the weights of the sources strictly before currentIndex; for index 0 the loop does
        /// not run and the sum is 0.
        /// </summary>
        private int GetAccumulatedProgressWeight(int currentIndex)
        {
            int sum = 0;

            for (int i = 0; i < currentIndex; i++)
            {
                var installationSource = this.installationSources[i];
                var packageInfo = installationSource.PackageInfo;

                sum += this.packageInfoToProgressInfoMap[packageInfo].ProgressWeight;
            }

            return sum;
        }

        public (uint Progress, InstallationProgressState State) GetProgressInfo(
            PackageInfo packageInfo,
            uint packageProgress,
            InstallationProgressState packageState)
        {
            InstallationProgressState newState = packageState;
            uint progress = packageProgress;

            int packageIndex = this.GetExecutingPackageIndex(packageInfo);

            if (packageIndex >= 0)
            {
                var installationSource = this.installationSources[packageIndex];
                int packageProgressWeight = this.GetProgressWeight(installationSource);

                // Example: with weights [1, 3, 2] the total is 6. A package at index 1 reporting
                // 50 gives prevProgress 16.67 and ratio 0.5, so progress is (uint)(16.67 + 25) =
                // 41, truncated by the cast.
                double ratio = (double)packageProgressWeight / this.totalProgressWeight;
                double prevProgress = (double)this.GetAccumulatedProgressWeight(packageIndex) /
                    this.totalProgressWeight * 100;

                progress = (uint)(prevProgress + (packageProgress * ratio));

                newState = this.GetAccumulatedState(packageIndex, packageState, packageProgress);
            }

            return (progress, newState);
        }

        private InstallationProgressState GetAccumulatedState(
            int currentExecutingIndex,
            InstallationProgressState packageState,
            uint packageProgress)
        {
            InstallationProgressState newState = packageState;

            // Not first package in list.
            if (currentExecutingIndex > 0)
            {
                if (packageState == InstallationProgressState.Preparing)
                {
                    newState = InstallationProgressState.Processing;
                }
            }

            // Not last package in list.
            if (currentExecutingIndex < this.installationSources.Count - 1)
            {
                if (packageProgress > 0 && packageState == InstallationProgressState.None)
                {
                    newState = InstallationProgressState.Processing;
                }
            }

            return newState;
        }

        /// <summary>
        /// Index is the source's position in installationSources, which GetProgressInfo uses to
        /// fetch the source again.
        /// </summary>
        private record PackageProgressInfo(int Index, int ProgressWeight);
    }
}
