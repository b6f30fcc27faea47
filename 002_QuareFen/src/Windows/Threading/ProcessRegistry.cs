using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace QuareFen.Windows.Threading
{
	using Diagnostics = global::QuareFen.Diagnostics;

	public sealed class ProcessRegistry : Diagnostics.IProcessRegistry, IDisposable
	{
		public ProcessRegistry(string name, int processType, int capacity = 1024)
		{
			Name = name;
			this.processType = processType;
			Capacity = capacity;
			localRegistration = Diagnostics.ProcessRegistration.Null;
			registrationsName = GenerateRegistrationSharedMemoryFileName(name);
			registrationLockName = GenerateRegistrationLockName(name);
			registrationMutex = new Mutex(initiallyOwned: false, name: registrationLockName);
			bool acquired = AcquireRegistrationMutex();
			registrationMutexFailOnInitialization = !acquired;
			try
			{
				try
				{
					if (acquired)
					{
						// The mapping holds a 12-byte header (8-byte version, then 4-byte count)
						// followed by room for exactly capacity records. For example, 1024 records
						// of 24 bytes each would need 12 + 24576 = 24588 bytes.
						registrationsMemory = MemoryMappedFile.CreateOrOpen(
							registrationsName,
							12 + capacity * Marshal.SizeOf<Diagnostics.ProcessRegistration>(),
							MemoryMappedFileAccess.ReadWrite,
							MemoryMappedFileOptions.None,
							HandleInheritability.None
						);
						RegisterSelf();
					}
				}
				finally
				{
					// The mutex is released here before Dispose below acquires it again, so
					// acquire and release calls stay paired.
					ReleaseRegistrationMutex(acquired);
				}
			}
			catch
			{
				// On failure, such as the registry being full, this unregisters and disposes the
				// mutex before rethrowing.
				Dispose();
				throw;
			}

			if (registrationMutexFailOnInitialization)
			{
				// If we fail to initialize due to mutex problems, then use an object with default values for return from operations
				// that would have otherwise returned data obtained from shared memory.
				// This limits the scope of failure to those operations.
				currentProcessRegistration = CreateCurrentProcessRegistration(0);
			}
		}

		public string Name { get; }
		public int Capacity { get; }
		public void Dispose()
		{
			// The guard keeps a second Dispose from unregistering again or disposing the mutex
			// twice.
			if (!disposedValue)
			{
				UnregisterSelf();
				registrationMutex.Dispose();
				disposedValue = true;
			}
		}

		public Diagnostics.ProcessRegistration CurrentProcessRegistration => currentProcessRegistration;

		public void SetCurrentProcessFlags(ulong flags)
		{
			ModifyCurrentProcessFlags(currentFlags => currentFlags | flags);
		}

		public void ClearCurrentProcessFlags(ulong flags)
		{
			ModifyCurrentProcessFlags(currentFlags => currentFlags & ~flags);
		}

		private void ModifyCurrentProcessFlags(Func<ulong, ulong> flagAction)
		{
			if (registrationMutexFailOnInitialization)
			{
				// In case of mutex failure, we use an internal object, so that we don't alter shared structures.
				lock (flagsLock)
				{
					// Flags live only in this object, and shared memory is left untouched.
					if (TryChangeRegistrationFlags(currentProcessRegistration, flagAction, out var changedRegistration))
					{
						currentProcessRegistration = changedRegistration;
					}
				}
			}
			else
			{
				// Attempt for regular flow
				bool acquired = AcquireRegistrationMutex();
				bool localRegistrationChanged = false;
				try
				{
					if (acquired)
					{
						var processRegistrations = ReadProcessRegistrations().ToArray();
						for (int i = 0; i < processRegistrations.Length; ++i)
						{
							var currentRegistration = processRegistrations[i];
							if (currentRegistration == localRegistration)
							{
								localRegistrationChanged = TryChangeRegistrationFlags(currentRegistration, flagAction, out var changedRegistration);
								if (localRegistrationChanged)
								{
									processRegistrations[i] = changedRegistration;
									localRegistration = currentProcessRegistration = changedRegistration;
								}
							}
						}

						UpdateProcessRegistrationCache(processRegistrations);

						// Shared memory is written only when the flags actually changed.
						if (localRegistrationChanged)
						{
							WriteRegistrations(processRegistrationsCache);
						}
					}
				}
				finally
				{
					ReleaseRegistrationMutex(acquired);
				}
			}
		}

		private bool TryChangeRegistrationFlags(Diagnostics.ProcessRegistration processRegistration, Func<ulong, ulong> flagAction, out Diagnostics.ProcessRegistration changedProcessRegistration)
		{
			var currentFlags = processRegistration.Flags;
			var changedFlags = flagAction(processRegistration.Flags);
			var hasChanged = currentFlags != changedFlags;
			if (hasChanged)
			{
				changedProcessRegistration = new Diagnostics.ProcessRegistration(
					processRegistration.Id,
					processRegistration.Type,
					processRegistration.Pid,
					changedFlags
				);
			}
			else
			{
				// Returning false with the same registration lets callers skip the write.
				changedProcessRegistration = processRegistration;
			}

			return hasChanged;
		}

		private void UpdateProcessRegistrationCache(IEnumerable<Diagnostics.ProcessRegistration> processRegistrations)
		{
			if (processRegistrations is ProcessRegistrationContainer processRegistrationsContainer)
			{
				processRegistrationsCache = processRegistrationsContainer.GetImmutableArray();
			}
			else
			{
				processRegistrationsCache = processRegistrations.ToImmutableArray();
			}

			// This timestamp drives the 500 ms shortcut in GetProcesses.
			lastRegistryRead = DateTime.UtcNow;
		}

		/// <summary>
		/// May read all running processes that use this ProcessRegistry - including our own process.
		/// However, if reading from shared registryis not posible, then return only
		/// information this process has about itself.
		/// </summary>
		public IEnumerable<Diagnostics.ProcessRegistration> GetProcesses()
		{
			var hasRemovedRegistrations = false;

			Thread.MemoryBarrier();

			// Shortcut if we recently got the data
			if (lastRegistryRead.AddMilliseconds(500) > DateTime.UtcNow)
			{
				var processRegistrationsCacheLocal = processRegistrationsCache;
				if (processRegistrationsCacheLocal.Length > 0)
				{
					return processRegistrationsCacheLocal;
				}
			}

			// Without shared memory, only this instance's own registration (id 0) is reported.
			if (registrationMutexFailOnInitialization)
			{
				// If mutex failed to be initialized initially, then return just the current process registration without accessing
				// any shared structures.
				return new[] { currentProcessRegistration };
			}

			var acquired = AcquireRegistrationMutex();
			try
			{
				if (acquired)
				{
					var processRegistrations = new ProcessRegistrationContainer(ReadProcessRegistrations());
					var registrationCount = processRegistrations.Count;
					// The indexer reads the original items and RemoveAt only marks a slot as Null,
					// so indexes do not shift after a removal and every original slot is visited.
					for (int i = 0; i < registrationCount; ++i)
					{
						var processRegistration = processRegistrations[i];

						// Peek if process is still running and running the same process
						bool isLocalInstance = processRegistration == localRegistration;
						EventWaitHandle? processWaitHandle = null;
						try
						{
							// Only the check matters here; handles for remote entries are disposed
							// straight after.
							processWaitHandle = GetRegistrationWaitHandle(processRegistration.Id, isLocalInstance);
							// Remove if process is no longer running
							if (processWaitHandle is null)
							{
								processRegistrations.RemoveAt(i);
								hasRemovedRegistrations = true;
							}
						}
						finally
						{
							processWaitHandle?.Dispose();
						}
					}

					UpdateProcessRegistrationCache(processRegistrations);

					if (hasRemovedRegistrations)
					{
						WriteRegistrations(processRegistrationsCache);
					}
				}

				return processRegistrationsCache;
			}
			finally
			{
				ReleaseRegistrationMutex(acquired);
			}
		}

		private static string EnsureLessThanOrEqualMaxLength(string eventHandleName)
		{
			// Names are cut to 256 characters, so names that differ only beyond that share one
			// kernel object.
			if (eventHandleName.Length > EventHandleNameMaxLength)
			{
				eventHandleName = eventHandleName.Substring(0, EventHandleNameMaxLength);
			}

			return eventHandleName;
		}

		// Windows EventWaitHandle names can contain backslashes (\). These are used as separators for instantiating namespaces
		// (private\mynamespace or global\mynamespace). However, I have not decided yet if Linux named synchronization objects
		// behave the same.
		private static string GenerateRegistrationLockName(string name)
		{
			// The Local\ prefix scopes the object to the current Windows session.
			return EnsureLessThanOrEqualMaxLength("Local\\registration.lock." + name);
		}

		private static string GenerateRegistrationSharedMemoryFileName(string name)
		{
			return EnsureLessThanOrEqualMaxLength("Local\\shared.memory." + name);
		}

		private static string GenerateRegistrationWaitHandleName(string name, long memberId)
		{
			return EnsureLessThanOrEqualMaxLength("Local\\wait.handle." + name + "." + memberId.ToString());
		}

		private bool AcquireRegistrationMutex()
		{
			try
			{
				// Waits up to 60 seconds. On timeout, callers skip shared memory and use what they
				// already hold.
				return registrationMutex.WaitOne(mutexWaitTimeout);
			}
			catch (AbandonedMutexException)
			{
				// The thread that owned the mutex has left. This does not necessarily mean a process has exited.
				// It is up to the user of RegistrationStore to determine it.
				// However, for this case, we acquire the mutex.
				// Data will be read and process will be removed, if the wait handle has been disposed.
				return true;
			}
		}

		private void ReleaseRegistrationMutex(bool hasMutexBeenAcquired)
		{
			if (hasMutexBeenAcquired)
			{
				registrationMutex.ReleaseMutex();
			}
		}

		private void RegisterSelf()
		{
			var currentRegistrations = new List<Diagnostics.ProcessRegistration>(ReadProcessRegistrations());

			// Limit registrations up to capacity for which shared memory was initialized
			if (currentRegistrations.Count >= Capacity)
			{
				throw new InvalidOperationException("Cannot register self with ProcessRegistry - no more room in the shared memory's registration list. Increase capacity.");
			}

			// The new id is one past the version just read, and WriteRegistrations stores that
			// same value as the new version. For example, reading version 4 gives id 5 and writes
			// version 5.
			var newId = cacheVersionId + 1;
			localWaitHandle = GetRegistrationWaitHandle(newId, true);

			currentProcessRegistration = CreateCurrentProcessRegistration(newId);
			localRegistration = currentProcessRegistration;
			currentRegistrations.Add(localRegistration);
			// Entries are kept ordered by id.
			currentRegistrations.Sort(ProcessRegistrationComparer.Instance);

			WriteRegistrations(currentRegistrations.ToArray());
		}

		private Diagnostics.ProcessRegistration CreateCurrentProcessRegistration(long registrationId)
		{
			return new Diagnostics.ProcessRegistration(registrationId, processType, Process.GetCurrentProcess().Id, 0);
		}

		/// <summary>
		/// If getting an Event handle results in allocation failure, then <see cref="OutOfMemoryException"/> is thrown.
		/// </summary>
		private EventWaitHandle? GetRegistrationWaitHandle(long registrationId, bool isLocalRegistration)
		{
			EventWaitHandle? waitHandle = null;
			try
			{
				// Every registered instance keeps its own event with this name open. Opening it
				// from elsewhere therefore shows whether that instance still exists.
				waitHandle = new EventWaitHandle(
					initialState: false,
					mode: EventResetMode.AutoReset,
					name: GenerateRegistrationWaitHandleName(Name, registrationId),
					out var createdNew
				);

				// If remote registration accessed already exists, then some process(es) is/are alive - return 'success'
				if (isLocalRegistration == false && createdNew)
				{
					waitHandle.Dispose();
					waitHandle = null;
				}

				return waitHandle;
			}
			catch
			{
				waitHandle?.Dispose();
				throw;
			}
		}

		private void UnregisterSelf()
		{
			var acquired = AcquireRegistrationMutex();

			try
			{
				// Without shared memory (the constructor failed or timed out) there is nothing to
				// unregister.
				if (acquired && registrationsMemory is not null)
				{
					var newRegistrations = ReadProcessRegistrations().ToList();
					if (localRegistration != Diagnostics.ProcessRegistration.Null && newRegistrations.Contains(localRegistration))
					{
						newRegistrations.Remove(localRegistration);
					}

					// Disposing the own event makes other instances treat this one as ended, even
					// before they read the new list.
					if (localWaitHandle is not null)
					{
						localWaitHandle.Dispose();
						localWaitHandle = null;
					}

					WriteRegistrations(newRegistrations);
					registrationsMemory?.Dispose();
				}
			}
			finally
			{
				ReleaseRegistrationMutex(acquired);
			}
		}

		private ImmutableArray<Diagnostics.ProcessRegistration> ReadProcessRegistrations()
		{
			// Try to refresh data. Or get existing data from cache.
			if (!ReadProcessRegistrationsFromSharedMemoryIfUpdated(out var processRegistrations))
			{
				// If the stored version is not newer, the last list read by this instance is
				// returned instead.
				processRegistrations = processRegistrationsCache;
			}

			// Need to synchronize memory when reading here. Yet accessing other processes' copies should be fine.
			// Unsure about mutex lock acquisition though.
			Thread.MemoryBarrier();

			return processRegistrations;
		}

		private bool ReadProcessRegistrationsFromSharedMemoryIfUpdated(out ImmutableArray<Diagnostics.ProcessRegistration> processRegistrationResult)
		{
			var isUpdated = false;
			var offset = 0;

			processRegistrationResult = ImmutableArray<Diagnostics.ProcessRegistration>.Empty;
			using (var memoryAccessor = registrationsMemory.CreateViewAccessor())
			{
				var remoteVersionId = memoryAccessor.ReadInt64(offset);
				offset += sizeof(Int64);
				// Records are read only when another write has happened since the last read.
				// cacheVersionId starts at -1, so the first read accepts any stored version of 0
				// or more.
				if (remoteVersionId > cacheVersionId)
				{
					var registrationCount = memoryAccessor.ReadInt32(offset);
					offset += sizeof(Int32);

					Diagnostics.ProcessRegistration[] processRegistrations = new Diagnostics.ProcessRegistration[registrationCount];
					memoryAccessor.ReadArray(offset, processRegistrations, 0, registrationCount);

					cacheVersionId = remoteVersionId;
					isUpdated = true;
					
					processRegistrationResult = processRegistrations.ToImmutableArray();
				}
			}

			return isUpdated;
		}

		/// <summary>
		/// Callers pass arrays or lists, since the sequence is enumerated several times here.
		/// </summary>
		private void WriteRegistrations(IEnumerable<Diagnostics.ProcessRegistration> processRegistrations)
		{
			int offset = 0;
			using (var memoryAccessor = registrationsMemory.CreateViewAccessor())
			{
				// cacheVersionId is not advanced here, so the next read sees the stored version as
				// newer and reloads this write from shared memory.
				memoryAccessor.Write(offset, cacheVersionId + 1);
				offset += sizeof(Int64);
				memoryAccessor.Write(offset, processRegistrations.Count());
				offset += sizeof(Int32);
				memoryAccessor.WriteArray(offset, processRegistrations.ToArray(), 0, processRegistrations.Count());
			}
		}

		private class ProcessRegistrationComparer : IComparer<Diagnostics.ProcessRegistration>
		{
			public int Compare(Diagnostics.ProcessRegistration x, Diagnostics.ProcessRegistration y)
			{
				return x.Id.CompareTo(y.Id);
			}

			public static readonly ProcessRegistrationComparer Instance = new ProcessRegistrationComparer();
		}

		// Used to fastly remove items from a read-only registration list and create an immutable array at the end, eliminating
		// the need to invalidate the cache and read the cache again.
		private class ProcessRegistrationContainer : IEnumerable<Diagnostics.ProcessRegistration>
		{
			public ProcessRegistrationContainer(ImmutableArray<Diagnostics.ProcessRegistration> initialItems)
			{
				originalItems = initialItems;
				items = null;
				count = originalItems.Length;
			}

			public void RemoveAt(int index)
			{
				if (items is null)
				{
					items = originalItems.ToArray();
				}

				// Removing the same index twice decrements count only once.
				if (items[index] != Diagnostics.ProcessRegistration.Null)
				{
					items[index] = Diagnostics.ProcessRegistration.Null;
					--count;
				}
			}

			public int Count => count;

			public ImmutableArray<Diagnostics.ProcessRegistration> GetImmutableArray()
			{
				// With nothing removed, the original array is returned without copying.
				if (items is null || count == originalItems.Length)
				{
					return originalItems;
				}

				return items.Where(item => item != Diagnostics.ProcessRegistration.Null).ToImmutableArray();
			}

			public IEnumerator<Diagnostics.ProcessRegistration> GetEnumerator()
			{
				foreach (var item in originalItems)
				{
					if (item != Diagnostics.ProcessRegistration.Null)
					{
						yield return item;
					}
				}
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			public Diagnostics.ProcessRegistration this[int i] => originalItems[i];

			ImmutableArray<Diagnostics.ProcessRegistration> originalItems;
			Diagnostics.ProcessRegistration[]? items;
			int count;
		}


		private readonly int processType;
		private MemoryMappedFile? registrationsMemory;
		private readonly string registrationLockName;
		private readonly string registrationsName;
		private readonly bool registrationMutexFailOnInitialization;

		private Diagnostics.ProcessRegistration localRegistration;
		private EventWaitHandle? localWaitHandle = null;

		private Mutex registrationMutex;

		private ImmutableArray<Diagnostics.ProcessRegistration> processRegistrationsCache = ImmutableArray<Diagnostics.ProcessRegistration>.Empty;
		private DateTime lastRegistryRead = default;
		private long cacheVersionId = -1;

		private Diagnostics.ProcessRegistration currentProcessRegistration;
		private readonly object flagsLock = new object();

		private bool disposedValue;

		private const int mutexWaitTimeout = 60000;
		/// <summary>
		/// Maximum permitted length of a named mutex, semaphore or wait handle on Windows.
		/// </summary>
		private const int EventHandleNameMaxLength = 256; // There might also be buffers with lengths of 260. Though its unsure where it applies.
	}
}
