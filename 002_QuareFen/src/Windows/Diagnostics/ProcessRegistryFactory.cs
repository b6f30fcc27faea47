/*
 * Turns a product family and a process type into arguments for an injected delegate, which does
 * the actual construction: the family becomes a prefixed name through
 * ProcessRegistryCommonNameProvider and the process type is passed as its integer value.
 */
using QuareFen.Diagnostics;
using System;

namespace QuareFen.Windows.Diagnostics
{
    public class ProcessRegistryFactory : IProcessRegistryFactory
    {
        private readonly Func<string, int, IProcessRegistry> registryFactory;

        public ProcessRegistryFactory(Func<string, int, IProcessRegistry> registryFactory)
        {
            this.registryFactory = registryFactory;
        }

        public IProcessRegistry CreateProcessRegistry(ProcessIdentification processIdentification)
        {
            if (processIdentification == null)
            {
                throw new ArgumentNullException(nameof(processIdentification));
            }

            var registry = registryFactory(ProcessRegistryCommonNameProvider.GetName(processIdentification.ProductFamilyType.GetName()), (int)processIdentification.ProductType);
            return registry;
        }

        /// <summary>
        /// Takes the family name as a raw string; an empty name throws here, and a whitespace-only
        /// name is rejected later by GetName.
        /// </summary>
        public IProcessRegistry CreateProcessRegistry(string name, ProcessType productType)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException(nameof(name));
            }

            var registry = registryFactory(ProcessRegistryCommonNameProvider.GetName(name), (int)productType);
            return registry;
        }
    }

}
