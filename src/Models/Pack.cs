/*
 * Plain data holder of six string properties for a product's description, manufacture and customs
 * details; dates stay unparsed strings.
 */
namespace AlvoNix.Models
{
    public class Pack
    {
        public string ProductDescription { get; set; }
        public string DateOfManufacture { get; set; }
        public string OrganisationName { get; set; }
        public string CountryOfManufacture { get; set; }
        public string CustomsAuthority { get; set; }
        public string CustomersClearanceDate { get; set; }
    }
}
