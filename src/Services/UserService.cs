/*
 * Sends requests through an IHttpService for code scans, user validation, app configuration by
 * package name and device id registration. ScanCode and ValidateUser first clear the shared
 * default headers and add credentials read from the settings service, so the client headers added
 * by the constructor last only until one of them runs. GetAppConfigurations and SaveDeviceID send
 * whatever headers are current. Reply bodies pass through ReadAsStringAsync and are deserialized
 * with Json.NET, and each failure, including a thrown exception, comes back as null, so callers
 * must treat null as an unsuccessful call.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Essentials;
using AlvoNix.Models;
using Microsoft.AppCenter.Analytics;

namespace AlvoNix.Services
{
    public class UserService
    {
        /// <summary>
        /// Shared by every method, so header changes made by one call stay in place for the next.
        /// </summary>
        public IHttpService _httpService;
        #region Response Class
        public class Response
        {
            public string Content { get; set; }
            public int StatusCode { get; set; }
        }
       
        #endregion 

        #region constructor
        /// <summary>
        /// Ignores nulls and unknown JSON members; only GetAppConfigurations passes these settings.
        /// </summary>
        public JsonSerializerSettings settings;
        public UserService(HttpService _httpServiceRef)
        {
            _httpService = _httpServiceRef;
            // These headers stay until ScanCode or ValidateUser clears the collection.
            _httpService.DefaultHeader.Add("client_id", Config.CLIENT_ID);
            _httpService.DefaultHeader.Add("client_secret", Config.CLIENT_SECRET);

            settings = new JsonSerializerSettings()
            {
                NullValueHandling = NullValueHandling.Ignore,
                MissingMemberHandling = MissingMemberHandling.Ignore,
            };
        }
        #endregion 

        #region Method's

        public async Task<ScanServiceResponseDTO> ScanCode(ScanServiceRequestDTO dto)
        {
            try
            {
                // Clearing first drops headers from the constructor or an earlier call, so only
                // the scan credentials and access token are sent.
                _httpService.DefaultHeader.Clear();
                string clientId = DependencyService.Get<ISettingService>().GetValueOrDefault("ScanCodeClientId", string.Empty);
                string clientSecret = DependencyService.Get<ISettingService>().GetValueOrDefault("ScanCodeClientSecret", string.Empty);
                string access_token = DependencyService.Get<ISettingService>().GetValueOrDefault("AccessToken", string.Empty);
                _httpService.DefaultHeader.Add("client_id", clientId);
                _httpService.DefaultHeader.Add("client_secret", clientSecret);
                
                _httpService.DefaultHeader.Add("access_token",access_token);
                var customerId = DependencyService.Get<ISettingService>().GetValueOrDefault("CustomerID", string.Empty);
                // A missing or non-numeric CustomerID makes int.Parse throw, and the scan is then
                // sent with customer id 1 instead of failing.
                try
                {
                    dto.ScanCustomerId = int.Parse(customerId);
                }
                catch(Exception Ex)
                {
                    dto.ScanCustomerId = 1;
                }

                var response = await _httpService.SendAsync(Config.GET_SCAN_CODE, dto, HttpMethod.Post);
                // A null response from the HTTP layer ends the call with null before any body is
                // read.
                if (response == null)
                {
                    return null;
                }

                string jsonText = await ReadAsStringAsync(response);
                return JsonConvert.DeserializeObject<ScanServiceResponseDTO>(jsonText);

            }
            catch (Exception Ex)
            {
                return null;
            }

        }

        public async Task<UserAuthResponseDTO> ValidateUser(UserAuthRequestDTO dto)
        {
            try
            {
                // Unlike ScanCode, no access token header is added; only the user-auth client id
                // and secret are sent.
                _httpService.DefaultHeader.Clear();
                string clientId = DependencyService.Get<ISettingService>().GetValueOrDefault("UserAuthClientId", string.Empty);
                string clientSecret = DependencyService.Get<ISettingService>().GetValueOrDefault("UserAuthClientSecret", string.Empty);
                _httpService.DefaultHeader.Add("client_id", clientId);
                _httpService.DefaultHeader.Add("client_secret", clientSecret);
                var response = await _httpService.SendAsync(Config.VALIDATE_USER, dto, HttpMethod.Post);
                if (response == null)
                {
                    return null;
                }

                string jsonText = await ReadAsStringAsync(response);
                return JsonConvert.DeserializeObject<UserAuthResponseDTO>(jsonText);

            }
            catch (Exception Ex)
            {
                return null;
            }
           
        }

        public async Task<AppConfigurationsV2ResponseDTO> GetAppConfigurations(string packageName)
        {
           
            try
            {
               
                // The package name is appended as is, so Config.GET_APP_CONFIGURATIONS must
                // already end where the name belongs.
                var url = Config.GET_APP_CONFIGURATIONS + packageName;
                var response = await _httpService.GetAsync<string>(url);
                if (response == null)
                {
                    return null;
                }

                string jsonText = await ReadAsStringAsync(response);
                return JsonConvert.DeserializeObject<AppConfigurationsV2ResponseDTO>(jsonText, settings);

            }
            catch (Exception Ex)
            {
                return null;
            }
           
        }

        public async Task SaveDeviceID(int customerId)
        {
           
            try
            {
                // The device identifier goes right after SAVE_DEVICEID and the customer id
                // follows, so customerId 42 gives a URL ending in "&CustomerId=42".
                string url = Config.SAVE_DEVICEID + DependencyService.Get<ISettingService>().GetDeviceIdentifier() + "&CustomerId="+customerId.ToString();
                // The reply is discarded and exceptions are swallowed, so callers cannot tell
                // whether the id was saved.
                await _httpService.SendAsync<string>(url,null, HttpMethod.Post);

            }
            catch (Exception Ex)
            {
               
            }
            
        }
        #endregion 

        #region Helper's
        private async Task<string> ReadAsStringAsync(HttpResponseMessage message)
        {
            string content = await message.Content.ReadAsStringAsync();
            // Bodies that are empty, the word null, or null in single quotes all become null, so
            // such a reply ends as a null result in each caller that reads the body.
            if (content == "'null'" || content == "null"|| String.IsNullOrEmpty(content))
            {
                return null;
            }

            return content;
        }
        #endregion 
    }


}
