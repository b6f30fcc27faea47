namespace Quarefen.GA4Analytics
{
    using System;

    /// <summary>
    /// While its timer runs, TimerTick reports at each tick whether the application is active.
    /// </summary>
    public interface IApplicationActivation
    {
        event EventHandler<bool> TimerTick;

        void StartTimer();

        void StopTimer();
    }
}
