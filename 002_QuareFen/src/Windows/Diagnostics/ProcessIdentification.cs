/*
 * Immutable pair of a process type and a product family, which ProcessRegistryFactory turns into a
 * registry name and a numeric type.
 */
namespace QuareFen.Windows.Diagnostics
{
    public class ProcessIdentification
    {
        public ProcessIdentification(ProcessType productType, ProductFamilyType productFamilyType)
        {
            ProductType = productType;
            ProductFamilyType = productFamilyType;
        }

        public ProcessType ProductType { get; }
        public ProductFamilyType ProductFamilyType { get; }
    }
}
