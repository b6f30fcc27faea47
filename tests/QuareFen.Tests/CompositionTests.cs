/*
 * Checks the Composition container directly. Each listed root resolves to an instance of its type
 * and returns the same instance on a second resolve, and PureDiServiceLocator forwards both
 * generic and Type lookups to the container. Dispose drops the singletons so that later resolves
 * build new ones. A root the container does not serve throws InvalidOperationException with a
 * fixed message.
 */
using System;
using CommonServiceLocator;
using QuareFen.AppCenter;
using QuareFen.AppCenter.DIConfig;
using QuareFen.AppCenter.Link;
using QuareFen.AppCenter.Localization;
using QuareFen.Telemetry;
using Xunit;
using ILogger = QuareFen.Core.Contracts.Interfaces.ILogger;

namespace QuareFen.Tests
{
    public class CompositionTests
    {
        // AnalyticsClient starts a WPF DispatcherTimer and IAutoInstallationsProvider reads the
        // configuration the Bootstrapper stores: both are followed through the code, not here.
        [Theory]
        [InlineData(typeof(ILogger))]
        [InlineData(typeof(ITelemetry))]
        [InlineData(typeof(ILocalizationService))]
        [InlineData(typeof(IAppResourcesProvider))]
        [InlineData(typeof(IAppVersionProvider))]
        [InlineData(typeof(IInstallationErrorInfoProvider))]
        [InlineData(typeof(IUserFlowProvider))]
        public void ResolvesEachRootOnceAsSingleton(Type root)
        {
            // A new container for each case, so an instance cached by an earlier case cannot make
            // Assert.Same pass.
            using var composition = new Composition();

            var first = composition.Resolve(root);

            Assert.IsAssignableFrom(root, first);
            Assert.Same(first, composition.Resolve(root));
        }

        [Fact]
        public void ServiceLocatorServesWhatConvertersAskFor()
        {
            using var composition = new Composition();
            IServiceLocator serviceLocator = new PureDiServiceLocator(composition);

            // The text comes through IAppResourcesProvider, looked up by resource key.
            Assert.Equal("Install", serviceLocator.GetInstance<IAppResourcesProvider>().GetString("InstallButtonText"));
            // The locator hands back the container's own singletons, not separately built
            // instances.
            Assert.Same(composition.Resolve<ILocalizationService>(), serviceLocator.GetInstance<ILocalizationService>());
            Assert.Same(composition.Resolve<IInstallationErrorInfoProvider>(), serviceLocator.GetInstance(typeof(IInstallationErrorInfoProvider)));
        }

        [Fact]
        public void DisposeReleasesSingletonsAndLaterResolvesBuildNewOnes()
        {
            var composition = new Composition();
            var logger = composition.Resolve<ILogger>();
            var userFlowProvider = composition.Resolve<IUserFlowProvider>();

            composition.Dispose();

            // Dispose clears the cache but leaves the container usable.
            Assert.NotSame(logger, composition.Resolve<ILogger>());
            Assert.NotSame(userFlowProvider, composition.Resolve<IUserFlowProvider>());
            // A second Dispose, after new singletons were built, is expected not to throw.
            composition.Dispose();
        }

        [Fact]
        public void RootItDoesNotServeThrowsWithItsMessage()
        {
            using var composition = new Composition();

            var byType = Assert.Throws<InvalidOperationException>(() => composition.Resolve(typeof(string)));
            var byTag = Assert.Throws<InvalidOperationException>(() => composition.Resolve(typeof(ILogger), "tag"));

            // The message uses the full type name; with a tag, it also quotes the tag.
            Assert.Equal("Cannot resolve composition root of type System.String.", byType.Message);
            Assert.Equal($"Cannot resolve composition root \"tag\" of type {typeof(ILogger)}.", byTag.Message);
        }
    }
}
