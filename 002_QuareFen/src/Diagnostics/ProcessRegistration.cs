namespace QuareFen.Diagnostics;

/// <summary>
/// One process's 24-byte record in the shared process registry; Null (all zero) marks an empty
/// slot.
/// </summary>
public readonly record struct ProcessRegistration(long Id, int Type, int Pid, ulong Flags)
{
    public static readonly ProcessRegistration Null = default;
}
