/*
 * Plain data holder of five string properties for packing and customs details; the dates are kept
 * as strings, not parsed.
 */
namespace AlvoNix.Models
{
    public class Aggregation
    {
        public string DateOfPacking { get; set; }
        public string PackingOrganisationName { get; set; }
        public string CountryOfPacking { get; set; }
        public string CustomsAuthority { get; set; }
        public string CustomersClearanceDate { get; set; }
    }
}
