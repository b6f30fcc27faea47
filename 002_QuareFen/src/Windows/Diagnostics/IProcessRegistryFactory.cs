/*
 * Creates a process registry for a given process identification.
 */
using QuareFen.Diagnostics;

namespace QuareFen.Windows.Diagnostics
{
    public interface IProcessRegistryFactory
    {
        IProcessRegistry CreateProcessRegistry(ProcessIdentification processIdentification);
    }
}
