using System;
using QuareFen.Core.Contracts.Interfaces;

namespace QuareFen.Packages;

public interface IComInstanceProvider
{
    T CreateInstance<T>() where T : class, new();
}

/// <summary>
/// Creates the package manager's COM objects. A failure is logged and gives null, which the
/// callers turn into their own error.
/// </summary>
public class ComInstanceProvider : IComInstanceProvider
{
    private readonly ILogger logger;

    public ComInstanceProvider(ILogger logger)
    {
        this.logger = logger;
    }

    public T CreateInstance<T>() where T : class, new()
    {
        try
        {
            return new T();
        }
        catch (Exception ex)
        {
            logger.LogError($"ComInstanceProvider: Failed to create an instance of {typeof(T).FullName}", ex);
            return null;
        }
    }
}
