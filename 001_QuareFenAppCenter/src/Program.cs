namespace QuareFen.AppCenter
{
    using CommonServiceLocator;
    using QuareFen.AppCenter.DIConfig;
    using System;

    internal static class Program
    {
        /// <summary>
        /// The service locator is set before anything reads it: the converters, the markup
        /// extensions and AppServiceLocator resolve through ServiceLocator.Current.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            using var composition = new Composition();
            var serviceLocator = new PureDiServiceLocator(composition);
            ServiceLocator.SetLocatorProvider(() => serviceLocator);

            composition.Resolve<Bootstrapper>().RunApp(args);
        }
    }
}
