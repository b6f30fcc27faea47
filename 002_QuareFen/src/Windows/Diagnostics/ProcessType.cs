namespace QuareFen.Windows.Diagnostics
{
    /// <summary>
    /// The kind of process that registers in a process registry; stored there as its integer value.
    /// </summary>
    public enum ProcessType
    {
        AppCenter,
    }
}
