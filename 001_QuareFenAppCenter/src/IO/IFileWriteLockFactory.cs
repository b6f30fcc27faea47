/*
 * Creates a write lock on the file at the given path.
 */
namespace QuareFen.AppCenter.IO;

public interface IFileWriteLockFactory
{
    IFileWriteLock Create(string filePath);
}
