/*
 * Builds the analytics events the installer reports, with one nested static class per event whose
 * Create factory fills in a fixed action name and a new parameter dictionary on every call. Enum
 * arguments become wire strings through the private lookup maps, string sequences are joined with
 * commas, and the one boolean argument becomes 1 or 0. Install-success events come back as
 * MultiStreamAnalyticEvent, which also carries the AnalyticStreams bits naming the streams that
 * receive it; the other events come back as AnalyticEvent. The factories only build and return
 * objects and send nothing themselves.
 */
using System.Collections.Generic;
using System.Linq;

namespace QuareFen.AppCenter.Analytics
{
    /// <summary>
    /// The nested types are declared public, but because this class is internal they can't be
    /// reached from outside the assembly.
    /// </summary>
    internal static class AppCenterEvents
    {
        /// <summary>
        /// Factories read these maps with the indexer, which throws KeyNotFoundException for a
        /// value that has no entry. Every enum member that can reach a factory must therefore keep
        /// an entry here.
        /// </summary>
        private static readonly IReadOnlyDictionary<BootstrapperType, string> bootstrapperTypeParamValueMap =
            new Dictionary<BootstrapperType, string>
            {
                { BootstrapperType.Embedded, "embedded" },
                { BootstrapperType.Standalone, "standalone" },
            };

        /// <summary>
        /// Three factories share this map; for example, LaunchType.AutoInitial is sent as
        /// "auto_initial". InstallerMainStart sends the same string under the key "start_type"
        /// rather than "launch_type".
        /// </summary>
        private static readonly IReadOnlyDictionary<LaunchType, string> launchTypeParamValueMap =
            new Dictionary<LaunchType, string>
            {
                { LaunchType.User, "user" },
                { LaunchType.AutoInitial, "auto_initial" },
                { LaunchType.Auto, "auto" },
            };

        /// <summary>
        /// Only InstallerMainCancel reads this map, to fill its "cancel_type" parameter.
        /// </summary>
        private static readonly IReadOnlyDictionary<CancelType, string> cancelTypeParamValueMap =
            new Dictionary<CancelType, string>
            {
                { CancelType.ReturnToSelection, "return_to_selection" },
                { CancelType.ExitInstaller, "exit_installer" },
            };

        /// <summary>
        /// AppLaunchType has its own map because it has no AutoInitial member. The six app-launch
        /// factories read it, so an unmapped AppLaunchType value makes every one of them throw.
        /// </summary>
        private static readonly IReadOnlyDictionary<AppLaunchType, string> appLaunchTypeParamValueMap =
            new Dictionary<AppLaunchType, string>
            {
                { AppLaunchType.User, "user" },
                { AppLaunchType.Auto, "auto" },
            };

        /// <summary>
        /// Flags, so one event can target several streams by OR-ing members. Each member must stay
        /// a distinct single bit; for example, QuareFen | ElranexPdf is 0x1 | 0x4 = 0x5.
        /// </summary>
        [System.Flags]
        public enum AnalyticStreams
        {
            /// <summary>
            /// InstallSuccess.Create always sets this bit on top of the product's bit.
            /// </summary>
            QuareFen = 0x1,

            ElranexOffice = 0x2,

            ElranexPdf = 0x4,

            /// <summary>
            /// The four members use the four lowest bits, so a new stream would take 0x10 to keep
            /// combinations unambiguous.
            /// </summary>
            ElranexDrive = 0x8,
        }

        public enum BootstrapperType
        {
            Embedded,
            Standalone,
        }

        public enum LaunchType
        {
            User,
            AutoInitial,
            Auto,
        }

        /// <summary>
        /// Positional record, so equality compares Action, Params and the stream mask. Params is
        /// compared by reference, so two events with the same contents in different dictionaries
        /// are not equal.
        /// </summary>
        public record MultiStreamAnalyticEvent(
            string Action,
            IReadOnlyDictionary<string, object> Params,
            AnalyticStreams AnalyicStreams);

        public enum CancelType
        {
            ReturnToSelection,
            ExitInstaller,
        }

        public enum AppLaunchType
        {
            User,
            Auto,
        }

        public static class InstallerBootstrapperStart
        {
            /// <summary>
            /// Each sequence is joined with commas: for example, ["a", "b"] gives "a,b" and an
            /// empty sequence gives "". A null sequence makes string.Join throw
            /// ArgumentNullException before the event is built.
            /// </summary>
            public static AnalyticEvent Create(
                IEnumerable<string> products,
                IEnumerable<string> optionalModules,
                AppCenterEvents.LaunchType launchType,
                string trackingId)
            {
                // The bootstrapper type is always Embedded here; no argument chooses it.
                return new AnalyticEvent(
                    action: "installer_bootstrapper_start",
                    parameters: new Dictionary<string, object>
                    {
                        { "products", string.Join(",", products) },
                        { "optional_modules", string.Join(",", optionalModules) },
                        { "launch_type", AppCenterEvents.launchTypeParamValueMap[launchType] },
                        { "boostrapper_type", AppCenterEvents.bootstrapperTypeParamValueMap[AppCenterEvents.BootstrapperType.Embedded] },
                        { "tracking_id", trackingId },
                    });
            }
        }

        public static class InstallerBootstrapperSuccess
        {
            /// <summary>
            /// This factory takes only the tracking id, so the values it sends for the other
            /// parameter are fixed inside it.
            /// </summary>
            public static AnalyticEvent Create(string trackingId)
            {
                return new AnalyticEvent(
                    action: "installer_bootstrapper_success",
                    parameters: new Dictionary<string, object>
                    {
                        { "execution_time_ms", 0 },
                        { "tracking_id", trackingId },
                    });
            }
        }

        public static class InstallerMainLaunch
        {
            /// <summary>
            /// The boolean goes out as the int 1 or 0 under "other_instance_running", not as true
            /// or false.
            /// </summary>
            public static AnalyticEvent Create(
                bool anotherInstanceRunning,
                IEnumerable<string> products,
                IEnumerable<string> optionalModules,
                AppCenterEvents.LaunchType launchType,
                string trackingId)
            {
                return new AnalyticEvent(
                    action: "installer_main_launch",
                    parameters: new Dictionary<string, object>
                    {
                        { "other_instance_running", anotherInstanceRunning ? 1 : 0 },
                        { "products", string.Join(",", products) },
                        { "optional_modules", string.Join(",", optionalModules) },
                        { "launch_type", AppCenterEvents.launchTypeParamValueMap[launchType] },
                        { "boostrapper_type", AppCenterEvents.bootstrapperTypeParamValueMap[AppCenterEvents.BootstrapperType.Embedded] },
                        { "tracking_id", trackingId },
                    });
            }
        }

        public static class InstallerMainSelectionCancel
        {
            /// <summary>
            /// This event has the fewest parameters of any factory here: only the tracking id is
            /// sent.
            /// </summary>
            public static AnalyticEvent Create(string trackingId)
            {
                return new AnalyticEvent(
                    action: "installer_main_selection_cancel",
                    parameters: new Dictionary<string, object>
                    {
                        { "tracking_id", trackingId },
                    });
            }
        }

        public static class InstallerMainStart
        {
            /// <summary>
            /// Takes the same inputs as InstallerBootstrapperStart but adds no bootstrapper type,
            /// and it sends the launch type under "start_type".
            /// </summary>
            public static AnalyticEvent Create(
                IEnumerable<string> products,
                IEnumerable<string> optionalModules,
                AppCenterEvents.LaunchType launchType,
                string trackingId)
            {
                return new AnalyticEvent(
                    action: "installer_main_start",
                    parameters: new Dictionary<string, object>
                    {
                        { "products", string.Join(",", products) },
                        { "optional_modules", string.Join(",", optionalModules) },
                        { "start_type", AppCenterEvents.launchTypeParamValueMap[launchType] },
                        { "tracking_id", trackingId },
                    });
            }
        }

        public static class InstallerMainCancel
        {
            /// <summary>
            /// executionTimeMs is stored as a boxed long. An unmapped cancelType throws when the
            /// dictionary is built, so no event is returned.
            /// </summary>
            public static AnalyticEvent Create(long executionTimeMs, AppCenterEvents.CancelType cancelType, string trackingId)
            {
                return new AnalyticEvent(
                    action: "installer_main_cancel",
                    parameters: new Dictionary<string, object>
                    {
                        { "execution_time_ms", executionTimeMs },
                        { "cancel_type", AppCenterEvents.cancelTypeParamValueMap[cancelType] },
                        { "tracking_id", trackingId },
                    });
            }
        }

        public static class InstallerMainSuccess
        {
            /// <summary>
            /// Combines the timing value with the two joined lists; null lists throw just as in the
            /// start events.
            /// </summary>
            public static AnalyticEvent Create(long executionTimeMs, IEnumerable<string> products, IEnumerable<string> optionalModules, string trackingId)
            {
                return new AnalyticEvent(
                    action: "installer_main_success",
                    parameters: new Dictionary<string, object>
                    {
                        { "execution_time_ms", executionTimeMs },
                        { "products", string.Join(",", products) },
                        { "optional_modules", string.Join(",", optionalModules) },
                        { "tracking_id", trackingId },
                    });
            }
        }

        public static class InstallerMainError
        {
            /// <summary>
            /// errorCode and errorMessage are stored as given; a null message is kept as a null
            /// value in the dictionary.
            /// </summary>
            public static AnalyticEvent Create(long executionTimeMs, int errorCode, string errorMessage, string trackingId)
            {
                return new AnalyticEvent(
                    action: "installer_main_error",
                    parameters: new Dictionary<string, object>
                    {
                        { "execution_time_ms", executionTimeMs },
                        { "error_code", errorCode },
                        { "error_message", errorMessage },
                        { "tracking_id", trackingId },
                    });
            }
        }

        internal static class InstallSuccessProduct
        {
            /// <summary>
            /// Shared builder for the per-product success events: the caller chooses both the
            /// action name and the stream mask, and the mask is stored without checks, so any
            /// combination of bits, including none, passes through.
            /// </summary>
            public static MultiStreamAnalyticEvent Create(string eventName, long executionTimeMs, string trackingId, string packageVersion, AnalyticStreams analyticStreams)
            {
                return new MultiStreamAnalyticEvent(
                    Action: eventName,
                    Params: new Dictionary<string, object>
                    {
                        { "execution_time_ms", executionTimeMs },
                        { "tracking_id", trackingId },
                        { "package_version", packageVersion },
                    },
                    AnalyicStreams: analyticStreams);
            }
        }

        /// <summary>
        /// The docs, sheets, slides and mail success events below also report to the ElranexOffice
        /// stream; only ElranexPdf and ElranexDrive have streams of their own.
        /// </summary>
        public static class InstallSuccessElranexOfficeMain
        {
            /// <summary>
            /// Like every per-product wrapper below, it passes a single product bit and leaves out
            /// the QuareFen bit, unlike InstallSuccess.Create.
            /// </summary>
            public static MultiStreamAnalyticEvent Create(long executionTimeMs, string trackingId, string packageVersion)
            {
                return AppCenterEvents.InstallSuccessProduct.Create("install_success_mobioffice_main", executionTimeMs, trackingId, packageVersion, AnalyticStreams.ElranexOffice);
            }
        }

        public static class InstallSuccessElranexDocs
        {
            public static MultiStreamAnalyticEvent Create(long executionTimeMs, string trackingId, string packageVersion)
            {
                return AppCenterEvents.InstallSuccessProduct.Create("install_success_mobidocs", executionTimeMs, trackingId, packageVersion, AnalyticStreams.ElranexOffice);
            }
        }

        public static class InstallSuccessElranexSheets
        {
            public static MultiStreamAnalyticEvent Create(long executionTimeMs, string trackingId, string packageVersion)
            {
                return AppCenterEvents.InstallSuccessProduct.Create("install_success_mobisheets", executionTimeMs, trackingId, packageVersion, AnalyticStreams.ElranexOffice);
            }
        }

        public static class InstallSuccessElranexSlides
        {
            public static MultiStreamAnalyticEvent Create(long executionTimeMs, string trackingId, string packageVersion)
            {
                return AppCenterEvents.InstallSuccessProduct.Create("install_success_mobislides", executionTimeMs, trackingId, packageVersion, AnalyticStreams.ElranexOffice);
            }
        }

        public static class InstallSuccessElranexMail
        {
            public static MultiStreamAnalyticEvent Create(long executionTimeMs, string trackingId, string packageVersion)
            {
                return AppCenterEvents.InstallSuccessProduct.Create("install_success_mobimail", executionTimeMs, trackingId, packageVersion, AnalyticStreams.ElranexOffice);
            }
        }

        public static class InstallSuccessElranexPdf
        {
            public static MultiStreamAnalyticEvent Create(long executionTimeMs, string trackingId, string packageVersion)
            {
                // Sends only the ElranexPdf bit (0x4), so the event goes to that product's own
                // stream.
                return AppCenterEvents.InstallSuccessProduct.Create("install_success_mobipdf", executionTimeMs, trackingId, packageVersion, AnalyticStreams.ElranexPdf);
            }
        }

        public static class InstallSuccessElranexDrive
        {
            public static MultiStreamAnalyticEvent Create(long executionTimeMs, string trackingId, string packageVersion)
            {
                // Sends only the ElranexDrive bit (0x8); the other parameters pass through
                // InstallSuccessProduct unchanged.
                return AppCenterEvents.InstallSuccessProduct.Create("install_success_mobidrive", executionTimeMs, trackingId, packageVersion, AnalyticStreams.ElranexDrive);
            }
        }

        internal static class InstallSuccessElranexOffice
        {
            /// <summary>
            /// Unlike InstallSuccessElranexOfficeMain, this event carries only the tracking id,
            /// with no timing or package version.
            /// </summary>
            public static MultiStreamAnalyticEvent Create(string trackingId)
            {
                return new MultiStreamAnalyticEvent(
                    Action: "install_success_mobioffice",
                    Params: new Dictionary<string, object>
                    {
                        { "tracking_id", trackingId },
                    },
                    AnalyicStreams: AnalyticStreams.ElranexOffice);
            }
        }

        internal static class InstallSuccess
        {
            /// <summary>
            /// These are ordinals 0, 1 and 2, not stream bits, so they must not be OR-ed together
            /// or cast to AnalyticStreams. The switch below does the translation.
            /// </summary>
            public enum ProductType
            {
                ElranexOffice = 0,
                ElranexPdf = 1,
                ElranexDrive = 2,
            }

            /// <summary>
            /// Always targets the QuareFen stream as well as the product's own stream. For example,
            /// ElranexPdf gives QuareFen | ElranexPdf = 0x5.
            /// </summary>
            internal static MultiStreamAnalyticEvent Create(string trackingId, ProductType productType)
            {
                // For example, ElranexOffice (0) maps to 0x2 and ElranexDrive (2) maps to 0x8. An
                // undefined value such as (ProductType)3 reaches the discard arm and throws
                // ArgumentException.
                var analyticsStreams = productType switch
                {
                    ProductType.ElranexOffice => AnalyticStreams.ElranexOffice,
                    ProductType.ElranexPdf => AnalyticStreams.ElranexPdf,
                    ProductType.ElranexDrive => AnalyticStreams.ElranexDrive,
                    _ => throw new System.ArgumentException($"Invalid ProductType {productType}"),
                };

                // For ElranexDrive the mask becomes 0x1 | 0x8 = 0x9.
                return new MultiStreamAnalyticEvent(
                    Action: "install_success",
                    Params: new Dictionary<string, object>
                    {
                        { "tracking_id", trackingId },
                    },
                    AnalyicStreams: AnalyticStreams.QuareFen | analyticsStreams);
            }
        }

        internal static class InstallerAppLaunchElranexDocs
        {
            /// <summary>
            /// The six app-launch factories share one shape and differ only in the action string.
            /// Each sends the launch type from appLaunchTypeParamValueMap and throws for an
            /// unmapped value.
            /// </summary>
            public static AnalyticEvent Create(AppLaunchType appLaunchType, string trackingId)
            {
                return new AnalyticEvent(
                    action: "installer_app_launch_mobidocs",
                    parameters: new Dictionary<string, object>
                    {
                        { "launch_type", AppCenterEvents.appLaunchTypeParamValueMap[appLaunchType] },
                        { "tracking_id", trackingId },
                    });
            }
        }

        internal static class InstallerAppLaunchElranexSheets
        {
            public static AnalyticEvent Create(AppLaunchType appLaunchType, string trackingId)
            {
                return new AnalyticEvent(
                    action: "installer_app_launch_mobisheets",
                    parameters: new Dictionary<string, object>
                    {
                        { "launch_type", AppCenterEvents.appLaunchTypeParamValueMap[appLaunchType] },
                        { "tracking_id", trackingId },
                    });
            }
        }

        internal static class InstallerAppLaunchElranexSlides
        {
            public static AnalyticEvent Create(AppLaunchType appLaunchType, string trackingId)
            {
                return new AnalyticEvent(
                    action: "installer_app_launch_mobislides",
                    parameters: new Dictionary<string, object>
                    {
                        { "launch_type", AppCenterEvents.appLaunchTypeParamValueMap[appLaunchType] },
                        { "tracking_id", trackingId },
                    });
            }
        }

        internal static class InstallerAppLaunchElranexMail
        {
            public static AnalyticEvent Create(AppLaunchType appLaunchType, string trackingId)
            {
                return new AnalyticEvent(
                    action: "installer_app_launch_mobimail",
                    parameters: new Dictionary<string, object>
                    {
                        { "launch_type", AppCenterEvents.appLaunchTypeParamValueMap[appLaunchType] },
                        { "tracking_id", trackingId },
                    });
            }
        }

        internal static class InstallerAppLaunchElranexPdf
        {
            public static AnalyticEvent Create(AppLaunchType appLaunchType, string trackingId)
            {
                return new AnalyticEvent(
                    action: "installer_app_launch_mobipdf",
                    parameters: new Dictionary<string, object>
                    {
                        { "launch_type", AppCenterEvents.appLaunchTypeParamValueMap[appLaunchType] },
                        { "tracking_id", trackingId },
                    });
            }
        }

        internal static class InstallerAppLaunchElranexDrive
        {
            /// <summary>
            /// Same two parameters as the other app-launch events; only the action name differs.
            /// </summary>
            public static AnalyticEvent Create(AppLaunchType appLaunchType, string trackingId)
            {
                return new AnalyticEvent(
                    action: "installer_app_launch_mobidrive",
                    parameters: new Dictionary<string, object>
                    {
                        { "launch_type", AppCenterEvents.appLaunchTypeParamValueMap[appLaunchType] },
                        { "tracking_id", trackingId },
                    });
            }
        }
    }
}
