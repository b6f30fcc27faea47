/*
 * Reports whether this process owns the foreground window. While its timer runs, it raises
 * TimerTick once a second with that flag. TrackGoBackground is raised only when
 * OnTrackGoBackground is called.
 */
namespace Quarefen.GA4Analytics
{
    using QuareFen.AppCenter.Analytics;
    using QuareFen.Windows;
    using System;
    using System.Diagnostics;
    using System.Runtime.InteropServices;
    using System.Windows.Controls;
    using System.Windows.Threading;

    public class UIApplicationActivation : IApplicationActivation
    {
        private DispatcherTimer dispatcherTimer;

        private static readonly TimeSpan ACTIVE_TIMER_TICK = TimeSpan.FromSeconds(1);

        [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
        static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern int GetWindowThreadProcessId(IntPtr handle, out int processId);

        /// <summary>
        /// True only when a foreground window exists and the process owning that window's thread is
        /// this one.
        /// </summary>
        public bool IsApplicationActive
        {
            get
            {
                IntPtr windowHandle = GetForegroundWindow();
                if (windowHandle != IntPtr.Zero)
                {
                    GetWindowThreadProcessId(windowHandle, out int pid);
                    int currentPid = Process.GetCurrentProcess().Id;

                    return pid == currentPid;
                }

                return false;
            }
        }

        public event EventHandler TrackGoBackground;

        public void OnTrackGoBackground()
        {
            TrackGoBackground?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler<bool> TimerTick;

        /// <summary>
        /// DispatcherTimer ticks on the dispatcher of the thread that creates it, so this must be
        /// called from a thread with a running dispatcher, normally the UI thread. Each call
        /// creates a new timer and stores it in the field StopTimer uses.
        /// </summary>
        public void StartTimer()
        {
            dispatcherTimer = new DispatcherTimer
            {
                Interval = ACTIVE_TIMER_TICK
            };

            dispatcherTimer.Tick += (s, e) =>
            {
                TimerTick?.Invoke(this, this.IsApplicationActive);
            };

            dispatcherTimer.Start();
        }

        public void StopTimer()
        {
            dispatcherTimer?.Stop();
        }
    }
}
