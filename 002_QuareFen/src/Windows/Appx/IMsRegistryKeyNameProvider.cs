namespace QuareFen.Windows.Appx
{
    public interface IMsRegistryKeyNameProvider
    {
        string GetSubKeyPath(string subKeyName);
    }

    /// <summary>
    /// A per-user registry key, see MsRegistryKey.
    /// </summary>
    public interface IMsRegistryKeyInfo
    {
    }
}
