/*
 * Static helpers for a WPF application: version strings, design-time detection, process checks by
 * id, and raising another process's main window through user32 calls. The version helpers all go
 * through GetCurrentApplicationVersion. IsDesignTime works out its answer once and keeps it in a
 * static field for later calls. Both BringWindowToFront overloads end in BringWindowToFrontCore,
 * which restores a minimised window before making it the foreground window.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using QuareFen.Utils;

using Environment = System.Environment;

namespace QuareFen.Wpf.Utils
{
    public static class ApplicationUtils
    {
        /// <summary>
        /// Cached IsDesignTime result; null until the first call sets it, and it is never reset
        /// after that.
        /// </summary>
        private static bool? _isDesignTime;
        /// <summary>
        /// Restore command passed to ShowWindowAsync so that a minimised window returns to its
        /// normal size and position.
        /// </summary>
        private const int ShowWindowRestoreCommand = 9;

        [DllImport("user32.dll")]
        public static extern bool IsIconic(IntPtr windowHandle);

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr windowHandle);

        [DllImport("user32.dll")]
        private static extern bool ShowWindowAsync(IntPtr windowHandle, int showCommand);


        public static string GetPropertyName(this MethodBase methodBase)
        {
            // Drops the first four characters, so "get_Title" gives "Title"; a name shorter than
            // four characters throws.
            return methodBase.Name.Substring(4);
        }

        public static string GetApplicationVersion()
        {
            return GetCurrentApplicationVersion().ToString();
        }

        public static string GetBuildNumber()
        {
            return GetCurrentApplicationVersion().Build.ToString();
        }

        public static Version GetCurrentApplicationVersion()
        {
            return ApplicationVersion.GetCurrentApplicationVersion();
        }

        public static string GetProductVersion()
        {
            var module = Assembly.GetEntryAssembly();
            // Reads the product version from the file resources of the entry assembly's file on
            // disk, not from the assembly version used above.
            var fvi = FileVersionInfo.GetVersionInfo(module.Location);
            return fvi.ProductVersion;
        }


        public static bool IsDesignTime()
        {
            try
            {
                if (_isDesignTime.HasValue)
                {
                    return _isDesignTime.Value;
                }

                // Without a main window the designer-process check on the command line decides the
                // answer; with one, WPF's design-mode flag for that window decides it.
                if (Application.Current.MainWindow == null)
                {
                    if (Environment.CommandLine.Contains(@"XDesProc.exe"))
                    {
                        _isDesignTime = true;
                    }
                    else
                    {
                        _isDesignTime = false;
                    }

                }
                else
                {
                    _isDesignTime = DesignerProperties.GetIsInDesignMode(Application.Current.MainWindow);
                }
            }
            catch
            {
                // Any failure here, such as having no current Application, counts as design time,
                // and that answer is cached like the others.
                _isDesignTime = true;
            }
            return _isDesignTime.Value;
        }

        public static bool BringWindowToFront(int processId)
        {
            // Throws if no process has this id, unlike ProcessExists, which returns false.
            var process = Process.GetProcessById(processId);

            bool result = BringWindowToFront(process);

            return result;
        }

        public static bool BringWindowToFront(Process process)
        {
            bool result = BringWindowToFrontCore(process);

            return result;
        }

        public static bool ProcessExists(int processId)
        {
            var processes = Process.GetProcesses();
            // Scans every running process rather than calling GetProcessById, so an unknown id
            // gives false instead of an exception.
            var process = processes.FirstOrDefault(proc => proc.Id == processId);
            return (process != null);
        }

        public static bool IsCurrentAppProcess(int processId)
        {
            Process[] processes = Process.GetProcesses();
            Process process = processes.FirstOrDefault(proc => proc.Id == processId);
            string currentProcessName = Process.GetCurrentProcess().ProcessName;
            // Matches by process name only, so another running instance of the same executable
            // also counts.
            if (process != null && process.ProcessName == currentProcessName)
            {
                return true;
            }

            return false;
        }

        public static bool FindProcessWithCurrentProcessName(int processId, out Process process)
        {
            process = null;
            try
            {
                // -1 means no id; it returns false without a lookup.
                if (processId != -1)
                {
                    process = Process.GetProcessById(processId);
                    // If the name differs, false is returned but the out parameter still holds the
                    // process found.
                    if (process != null && process.ProcessName == Process.GetCurrentProcess().ProcessName)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        public static bool IsOfficeSuiteProcess(int processId)
        {
            Process[] processes = Process.GetProcesses();
            Process process = processes.FirstOrDefault(proc => proc.Id == processId);
            // True only for one of these five exact process names; case and spelling must match.
            if (process != null &&
                (process.ProcessName == "ElranexDocs" ||
                 process.ProcessName == "ElranexSheets" ||
                 process.ProcessName == "ElranexSlides" ||
                 process.ProcessName == "ElranexMail" ||
                     process.ProcessName == "ElranexPDFViewer"))
            {
                return true;
            }

            return false;
        }

        public static string GetExePath()
        {
            string exePath_ = Process.GetCurrentProcess().MainModule.FileName;
            return exePath_;
        }

        private static bool BringWindowToFrontCore(Process process)
        {
            // A process with no main window handle, for example one whose window is hidden or not
            // yet created, gives false.
            if (process != null && process.MainWindowHandle != IntPtr.Zero)
            {
                IntPtr windowHandle = process.MainWindowHandle;
                if (IsIconic(windowHandle))
                {
                    // The window is minimised -> restore the window
                    ShowWindowAsync(windowHandle, ShowWindowRestoreCommand);
                }

                // Window is visible -> bring it to front
                SetForegroundWindow(windowHandle);


                // True means a window was found; the result of SetForegroundWindow is not checked.
                return true;
            }
            return false;
        }
    }
}
