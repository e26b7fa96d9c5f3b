/*
 * Data shapes for an app configuration response: per-language display labels and links, endpoint
 * credentials, and a second response version that adds a string-keyed settings dictionary.
 * AppConfigurationsResponseDTO and AppConfigurationsV2ResponseDTO share their first seven
 * properties and differ only by AppSettingResponse. Each response holds a list of AppLanguage
 * entries, and each entry nests a LanguageLabels set of texts and a
 * LanguageSpecificRedirectionURLs set of links. The only logic is
 * AppLanguage.LanguageNameFormatted, which builds a display name from LanguageName and
 * LanguageLabel.
 */
using System;
using System.Collections.Generic;

namespace AlvoNix.Models
{
    public class LanguageDTO
    {
        public int LanguageId { get; set; }
        public string LanguageName { get; set; }
    }

    /// <summary>
    /// Covers the same five link kinds as LanguageSpecificRedirectionURLs, but each property name
    /// here ends in URL, so the names of the two classes differ.
    /// </summary>
    public class RedirectionURLsDTO
    {
        public string NoCodesPresentURL { get; set; }
        public string SchemeInfoURL { get; set; }
        public string FeedbackURL { get; set; }
        public string HowToVerifyURL { get; set; }
        public string TermsAndConditionsURL { get; set; }
    }

    public class LanguageLabels
    {
        public string Settings { get; set; }
        public string PREFERENCES { get; set; }
        public string HELP { get; set; }
        public string SchemeInformation { get; set; }
        public string HowtoVerify { get; set; }
        public string ABOUT { get; set; }
        public string Language { get; set; }
        public string JalneNorPlc { get; set; }
        public string TermsAndConditions { get; set; }
        public string ENTERCODEMANUAL { get; set; }
        public string ENTERCODEMHERE { get; set; }
        public string NetworkAlert { get; set; }
        public string NoScanCode { get; set; }
        public string EnterCode { get; set; }
        public string OK { get; set; }
        public string Product { get; set; }
        public string Code { get; set; }
        public string Brand { get; set; }
        public string Type { get; set; }
        public string GoToFeedback { get; set; }
        public string Account { get; set; }
        public string DeviceID { get; set; }
        public string Login { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string PleaseEnterUserName { get; set; }
        public string PleaseEnterPassword { get; set; }
        public string PleaseEnterUserNameandPassword { get; set; }
        public string InvalidCredentials { get; set; }
        public string ProductDescription { get; set; }
        public string PackingDate { get; set; }
        public string CustomsAuthority { get; set; }
        public string CustomsClearanceDate { get; set; }
        public string DeviceIDCopied { get; set; }
        public string PleaseContactAdministrator { get; set; }
        public string UnableToVerifyCodeAtThisTime { get; set; }
        public string Skip { get; set; }
        public string EligibleTaxProduct { get; set; }
        public string Appmanagerisnotavailable { get; set; }
        public string Morethanonecodedetected { get; set; }
        public string Aboutthescheme { get; set; }
        public string Email { get; set; }
        public string Contactnumber { get; set; }
        public string Manufacturer { get; set; }
        public string CountryOfOrigin { get; set; }
        public string ProductionDate { get; set; }
        public string PackingLocation { get; set; }
    }

    public class LanguageSpecificRedirectionURLs
    {
        public string NoCodesPresent { get; set; }
        public string SchemeInfo { get; set; }
        public string Feedback { get; set; }
        public string HowToVerify { get; set; }
        public string TermsAndConditions { get; set; }
    }


    public class AppLanguage
    {
        public int LanguageId { get; set; }
        public string LanguageName { get; set; }
        public string LanguageLabel { get; set; }
        public bool FlowingDirection { get; set; }
        public LanguageLabels LanguageLabels { get; set; }
        public LanguageSpecificRedirectionURLs LanguageSpecificRedirectionURLs { get; set; }
        /// <summary>
        /// Read-only display name computed on every access; nothing is stored.
        /// </summary>
        public string LanguageNameFormatted
        {
            get
            {
                // If either part is null or empty the result is an empty string even when the
                // other part is set, e.g. LanguageName "French" with a null LanguageLabel.
                if(String.IsNullOrEmpty(LanguageName) || String.IsNullOrEmpty(LanguageLabel))
                {
                    return string.Empty;
                }
                else
                {
                    // String.Equals is ordinal and case-sensitive, so only exactly "English" skips
                    // the label; "english" would still get the suffix.
                    if (LanguageName.Equals("English"))
                    {
                        return LanguageName;
                    }
                    else
                    {
                        // Example: LanguageName "Deutsch" with LanguageLabel "German" gives
                        // "Deutsch (German)".
                        return LanguageName + " (" + LanguageLabel + ")";
                    }
                }
            }
        }
    }

    /// <summary>
    /// Endpoint address with its client id and secret, reused by both response types for
    /// UserAuthResponse and ScanCodeAuthResponse.
    /// </summary>
    public class EndpointConfig
    {
        public string EndPoint { get; set; }
        public string Client_Id { get; set; }
        public string Client_Secret { get; set; }
    }

    /// <summary>
    /// Its top-level EndPoint, Client_Id and Client_Secret repeat the fields of EndpointConfig
    /// alongside two nested EndpointConfig values.
    /// </summary>
    public class AppConfigurationsResponseDTO
    {
        public int CustomerId { get; set; }
        public string EndPoint { get; set; }
        public string Client_Id { get; set; }
        public string Client_Secret { get; set; }
        public List<AppLanguage> Languages { get; set; }
        public EndpointConfig UserAuthResponse { get; set; }
        public EndpointConfig ScanCodeAuthResponse { get; set; }
    }

    /// <summary>
    /// Copies every field of AppConfigurationsResponseDTO instead of inheriting, so a field added
    /// to one type is not added to the other.
    /// </summary>
    public class AppConfigurationsV2ResponseDTO
    {
        public int CustomerId { get; set; }
        public string EndPoint { get; set; }
        public string Client_Id { get; set; }
        public string Client_Secret { get; set; }
        public List<AppLanguage> Languages { get; set; }
        public EndpointConfig UserAuthResponse { get; set; }
        public EndpointConfig ScanCodeAuthResponse { get; set; }
        /// <summary>
        /// Free-form string-to-string settings; this type does not fix which keys exist.
        /// </summary>
        public Dictionary<string, string> AppSettingResponse { get; set; }
    }
}
