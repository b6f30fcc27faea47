using System;
using System.Threading.Tasks;

namespace QuareFen.Core.Contracts.Interfaces;

/// <summary>
/// Numbering matches WPF's DispatcherPriority, from Invalid -1 to Send 10. An integer cast between
/// the two keeps the meaning, so reordering or inserting members breaks it.
/// </summary>
public enum DispatcherPriority
{
	/// <summary>Not part of the priority scale. Specifies that the priority level has not yet been set. This value is the default for a new <see cref="T:System.Windows.Threading.DispatcherOperation" />.</summary>
	Invalid = -1,
	/// <summary>The operation will not be processed when the dispatcher is busy.</summary>
	Inactive,
	/// <summary>Reserved.</summary>
	SystemIdle,
	/// <summary>The operation will not be processed until the system is idle.</summary>
	ApplicationIdle,
	/// <summary>The operation will not be processed until the system is idle. This is exactly same priority as <see cref="F:System.Windows.Threading.DispatcherPriority.ApplicationIdle" />.</summary>
	ContextIdle,
	/// <summary>The operation will be processed after most other operations have completed.</summary>
	Background,
	/// <summary>The operation will be processed after all other non-idle operations have completed.</summary>
	Input,
	/// <summary>The operation will be processed when rendering has completed.</summary>
	Loaded,
	/// <summary>The operation will be processed after layout and render has completed.</summary>
	Render,
	/// <summary>The operation will be processed at the same priority as data binding.</summary>
	DataBind,
	/// <summary>The operation will be processed at normal priority.</summary>
	Normal,
	/// <summary>The operation will be processed before other asynchronous operations.</summary>
	Send
}

/// <summary>
/// Contract for running work on the UI thread.
/// </summary>
public interface IDispatcher
{
    void Invoke<T>(Action callback);
        
    T InvokeFunc<T>(Func<T> callback);

    Task InvokeAsync(Action callback);

    Task InvokeAsync(Action callback, DispatcherPriority priority);

    Task<T> InvokeFuncAsync<T>(Func<T> callback);

    /// <summary>
    /// CheckAccess reports as a bool. VerifyAccess returns nothing, so a failure can only surface
    /// as an exception.
    /// </summary>
    bool CheckAccess();

    void VerifyAccess(); 
}
