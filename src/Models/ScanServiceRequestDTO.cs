namespace AlvoNix.Models
{
    /// <summary>
    /// One code sent for checking, with the device that read it.
    /// </summary>
    public class ScanServiceRequestDTO
    {
        public string ScanCode { get; set; }
        public string ScanCodeType { get; set; }
        public string ScanDeviceId { get; set; }
        public string ScanLocation { get; set; }
        public int ScanCustomerId { get; set; }
    }
}
