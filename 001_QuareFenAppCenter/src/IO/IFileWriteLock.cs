using System;

namespace QuareFen.AppCenter.IO;

/// <summary>
/// A write lock on a file, held until disposed.
/// </summary>
public interface IFileWriteLock : IDisposable
{
}
