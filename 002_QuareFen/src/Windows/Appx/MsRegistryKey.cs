/*
 * Wraps one key under the current user's registry hive, named by its full path relative to that
 * hive. Construction only records the path. Open or OpenOrCreate must succeed before any value or
 * subkey operation, which otherwise throws InvalidOperationException. Dispose releases the held
 * handle, after which every checked member throws ObjectDisposedException. GetSubKey returns a
 * new, unopened wrapper for a child path rather than sharing this handle.
 */
using Microsoft.Win32;
using System;

namespace QuareFen.Windows.Appx
{
    /// <summary>
    /// Wrapper class for RegistryKey.
    /// Allow unit testing since RegistryKey can't be mocked.
    /// </summary>
    public class MsRegistryKey : IMsRegistryKeyInfo, IDisposable
    {
        /// <summary>
        /// Null until Open or OpenOrCreate succeeds; it stays null when Open finds no key, so a
        /// failed Open can be retried.
        /// </summary>
        private RegistryKey registryKey;
        private readonly bool writable;
        private bool disposedValue;
        /// <summary>
        /// Lazily filled by SubKeyName with the last path segment.
        /// </summary>
        private string keyName;
        /// <summary>
        /// Lazily filled by BaseKeyName with everything before the last backslash.
        /// </summary>
        private string baseKeyName;

        public MsRegistryKey(string fullName, bool writable)
        {
            if (string.IsNullOrWhiteSpace(fullName))
            {
                throw new ArgumentException($"'{nameof(fullName)}' cannot be null or whitespace.", nameof(fullName));
            }

            this.writable = writable;
            Name = fullName;
        }

        /// <summary>
        /// The child must be opened and disposed by the caller on its own; nothing open is carried
        /// over from this instance.
        /// </summary>
        public MsRegistryKey GetSubKey(string subKeyName, bool writable)
        {
            var subKey = new MsRegistryKey(Name + @"\" + subKeyName, writable);
            return subKey;
        }

        public string Name { get; }
        /// <summary>
        /// For Name "Software\A\B" this yields "B"; a name with no backslash yields the whole name.
        /// </summary>
        private string SubKeyName 
        { 
            get
            {
                if (keyName is null)
                {
                    var lastSlashIndex = Name.LastIndexOf('\\');
                    if (lastSlashIndex != -1)
                    {
                        keyName = Name.Substring(lastSlashIndex + 1);
                    }
                    else
                    {
                        keyName = Name;
                    }
                }
                return keyName;
            }  
        }

        /// <summary>
        /// For Name "Software\A\B" this yields "Software\A"; a name with no backslash yields an
        /// empty string.
        /// </summary>
        private string BaseKeyName 
        {
            get
            {
                if (baseKeyName is null)
                {
                    var lastSlashIndex = Name.LastIndexOf('\\');
                    if (lastSlashIndex != -1)
                    {
                        baseKeyName = Name.Substring(0, lastSlashIndex);
                    }
                    else
                    {
                        baseKeyName = string.Empty;
                    }
                }

                return baseKeyName;
            }  
        }

        public void DeleteValue(string valueName)
        {
            CheckDisposed();
            if (registryKey == null)
            {
                throw new InvalidOperationException("Registry key is not opened.");
            }

            registryKey.DeleteValue(valueName);
        }

        /// <summary>
        /// Deletes this key only when it has no values and no subkeys, by opening the parent
        /// writable and deleting the last path segment from it; throwOnMissingSubKey false means a
        /// key already removed is not an error.
        /// </summary>
        public void DeleteIfEmpty()
        {
            CheckDisposed();
            if (registryKey == null)
            {
                throw new InvalidOperationException("Registry key is not opened.");
            }

            using (var baseKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(BaseKeyName, writable: true))
            {
                if (registryKey.ValueCount == 0 && registryKey.SubKeyCount == 0)
                {
                    baseKey.DeleteSubKey(SubKeyName, throwOnMissingSubKey: false);
                }
            }
        }

        /// <summary>
        /// The child is opened only to test existence and is disposed at once; a null result means
        /// it is absent.
        /// </summary>
        public bool DoesSubKeyExists(string subKeyName)
        {
            CheckDisposed();
            if (registryKey == null)
            {
                throw new InvalidOperationException("Registry key is not opened.");
            }

            using (var subKey = registryKey.OpenSubKey(subKeyName))
            {
                return subKey != null;
            }
        }

        /// <summary>
        /// Returns false rather than throwing when the key does not exist, leaving this wrapper
        /// unopened.
        /// </summary>
        public bool Open()
        {
            CheckDisposed();
            if (registryKey != null)
            {
                throw new InvalidOperationException("The registry key is already open.");
            }

            registryKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(Name, writable: true);
            return registryKey != null;
        }

        /// <summary>
        /// Creates any missing keys along the path; calling either open method while a handle is
        /// held throws.
        /// </summary>
        public bool OpenOrCreate()
        {
            CheckDisposed();

            if (registryKey != null)
            {
                throw new InvalidOperationException("The registry key is already open.");
            }

            registryKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Name, writable: true);
            return registryKey != null;
        }

        /// <summary>
        /// Copies every value into a new dictionary; the default value appears under an empty name
        /// when it is set.
        /// </summary>
        public System.Collections.Generic.IDictionary<string, object> GetValues()
        {
            CheckDisposed();
            if (registryKey == null)
            {
                throw new InvalidOperationException("Registry key is not opened.");
            }

            var result = new System.Collections.Generic.Dictionary<string, object>();
            var valueNames = registryKey.GetValueNames();
            foreach(var valueName in valueNames)
            {
                result[valueName] = registryKey.GetValue(valueName);
            }
            return result;
        }

        public System.Collections.Generic.IEnumerable<string> GetSubKeyNames()
        {
            CheckDisposed();
            if (registryKey == null)
            {
                throw new InvalidOperationException("Registry key is not opened.");
            }

            return registryKey.GetSubKeyNames();
        }

        /// <summary>
        /// Returns null both when the value is missing and when it is stored as a type other than
        /// T, because the cast uses as.
        /// </summary>
        public T GetValue<T>(string valueName) where T : class
        {
            CheckDisposed();
            if (registryKey == null)
            {
                throw new InvalidOperationException("Registry key is not opened.");
            }

            return registryKey.GetValue(valueName) as T;
        }

        /// <summary>
        /// Each overload fixes the registry kind from the C# type: string maps to String, long to
        /// QWord, int to DWord.
        /// </summary>
        public void SetValue(string valueName, string value) => SetValueInternal(valueName, value, RegistryValueKind.String);

        public void SetValue(string valueName, long value) => SetValueInternal(valueName, value, RegistryValueKind.QWord);

        public void SetValue(string valueName, int value) => SetValueInternal(valueName, value, RegistryValueKind.DWord);

        private void SetValueInternal(string valueName, object value, RegistryValueKind registryValueKind)
        {
            CheckDisposed();
            if (registryKey == null)
            {
                throw new InvalidOperationException("Registry key is not opened.");
            }

            registryKey.SetValue(valueName, value, registryValueKind);
        }

        /// <summary>
        /// A value counts as present whenever GetValue returns non-null.
        /// </summary>
        public bool DoesValueExist(string valueName)
        {
            CheckDisposed();
            if (registryKey == null)
            {
                throw new InvalidOperationException("Registry key is not opened.");
            }

            return registryKey.GetValue(valueName) != null;
        }

        private void CheckDisposed()
        {
            if (disposedValue)
            {
                throw new System.ObjectDisposedException(GetType().FullName);
            }
        }

        /// <summary>
        /// Repeated calls do nothing after the first; with no finalizer declared, the disposing
        /// false path is reached only from a subclass.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    registryKey?.Dispose();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
        }
    }
}
