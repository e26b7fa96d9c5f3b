/*
 * Plain data holders for a user login: the request carries username, password and a scan device
 * id, the reply carries success, role and token fields, and ServiceDTO holds nothing.
 */
namespace AlvoNix.Models
{
    public class ServiceDTO
    {
        public ServiceDTO()
        {
        }
    }

    public class UserAuthRequestDTO
    {
        public string username { get; set; }
        public string password { get; set; }
        public string ScanDeviceId { get; set; }
    }

    public class UserAuthResponseDTO
    {
        public bool IsSuccess {get; set;}
        public string Role { get; set; }
        public string access_token { get; set; }
        public string token_type { get; set; }
        public string expires_in { get; set; }
    }

    
}
