/*
 * Logging contract with a severity enum and three overloads per level: message only, exception
 * only, or both. IsEnabled reports whether a given level is active.
 */
using System;

namespace QuareFen.Core.Contracts.Interfaces;

/// <summary>
/// Severities rise from Debug at 1 to Error at 4.
/// </summary>
public enum LogLevel
{
    Debug = 1,                // 0x00000001
    Info = 2,                 // 0x00000002
    Warning = 3,
    Error = 4
}

public interface ILogger
{
    bool IsEnabled(LogLevel logLevel);

    void LogDebug(string message);
    void LogDebug(Exception exception);
    void LogDebug(string message, Exception exception);

    void LogInfo(string message);
    void LogInfo(Exception exception);
    void LogInfo(string message, Exception exception);

    void LogWarn(string message);
    void LogWarn(Exception exception);
    void LogWarn(string message, Exception exception);

    void LogError(string message);
    void LogError(Exception exception);
    void LogError(string message, Exception exception);
}
