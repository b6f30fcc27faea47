using System;
using System.Threading;

namespace QuareFen.Windows
{
    /// <summary>
    /// Holds a named mutex for as long as it lives; a second guard of the same name in the same
    /// session finds it taken. Dispose on the thread that created the guard.
    /// </summary>
    public sealed class MultiInstanceGuard : IDisposable
    {
        private readonly Mutex mutex;
        private readonly bool isFirstInstance;
        private bool disposed;

        public MultiInstanceGuard(string name)
        {
            this.mutex = new Mutex(true, name, out this.isFirstInstance);
        }

        public bool IsAnotherInstanceAlreadyRunning()
        {
            return !this.isFirstInstance;
        }

        public void Dispose()
        {
            if (this.disposed)
            {
                return;
            }

            this.disposed = true;
            if (this.isFirstInstance)
            {
                this.mutex.ReleaseMutex();
            }

            this.mutex.Dispose();
        }
    }
}
