/*
 * Disposable registry listing process registrations and setting or clearing flag bits on the
 * current one.
 */
using System;
using System.Collections.Generic;

namespace QuareFen.Diagnostics;

public interface IProcessRegistry: IDisposable
{
    ProcessRegistration CurrentProcessRegistration { get; }

    IEnumerable<ProcessRegistration> GetProcesses();

    void SetCurrentProcessFlags(ulong flags);

    void ClearCurrentProcessFlags(ulong flags);
}
