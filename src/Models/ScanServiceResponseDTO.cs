/*
 * Result of a scan check: two flags plus Pack and Aggregation detail objects.
 */
namespace AlvoNix.Models
{
    public class ScanServiceResponseDTO
    {
        public bool IsValid { get; set; }
        public bool IsPackCode { get; set; }
        public Pack pack { get; set; }
        public Aggregation Aggregation { get; set; }
    }
}
