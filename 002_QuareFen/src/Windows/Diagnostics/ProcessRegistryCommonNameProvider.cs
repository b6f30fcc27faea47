/*
 * Builds a registry name by prefixing a product family name; for "AppCenter" the result is
 * "process-registry2-AppCenter", while null or whitespace names throw ArgumentException.
 */
using System;

namespace QuareFen.Windows.Diagnostics
{
    public static class ProcessRegistryCommonNameProvider
    {
        public static string GetName(string productFamilyName)
        {
            if (string.IsNullOrWhiteSpace(productFamilyName))
            {
                throw new ArgumentException($"'{nameof(productFamilyName)}' cannot be null or whitespace.", nameof(productFamilyName));
            }

            return "process-registry2-" + productFamilyName;
        }
    }
}
