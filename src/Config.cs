/*
 * Holds static connection settings chosen by the active environment, and turns server-supplied
 * link values into usable addresses. Config's properties each switch on _activeEnvironment at the
 * moment they are read. Changing that field therefore redirects the base address, client
 * credentials and versioned endpoint paths for all later reads, with no reset needed. URLConstants
 * keeps a fixed set of dictionary keys and matching values, which LoadURLs fills from a key-value
 * map and normalises so each one carries a scheme.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlvoNix
{
    public static class Config
    {
        /// <summary>
        /// Public and writable, so any code can switch environments at run time; it defaults to
        /// Prod.
        /// </summary>
        public static EnvironmentType _activeEnvironment = EnvironmentType.Prod;
        /// <summary>
        /// The default branch covers any EnvironmentType other than Dev, UAT and Prod. Each address
        /// ends in a slash, which pairs with the endpoint paths below that have no leading slash.
        /// </summary>
        public static string BaseUrl
        {
            get
            {
                switch (_activeEnvironment)
                {
                    case EnvironmentType.Dev: return "http://dev-api.example/";
                    case EnvironmentType.UAT: return "https://uat.example/";
                    case EnvironmentType.Prod: return "https://prod.example/";
                    default: return "http://203.0.113.9:8885/";
                }
            }
        }

        /// <summary>
        /// UAT resolves to the same client id as Prod, and any unlisted environment falls back to
        /// the Dev value; CLIENT_SECRET follows the same mapping.
        /// </summary>
        public static string CLIENT_ID
        {
            get
            {
                switch (_activeEnvironment)
                {
                    case EnvironmentType.UAT: return "<PROD_CLIENT_ID>";
                    case EnvironmentType.Dev: return "<DEV_CLIENT_ID>";
                    case EnvironmentType.Prod: return "<PROD_CLIENT_ID>";
                    default: return "<DEV_CLIENT_ID>";
                }
            }
        }

        public static string CLIENT_SECRET
        {
            get
            {
                switch (_activeEnvironment)
                {
                    case EnvironmentType.UAT: return "<PROD_CLIENT_SECRET>";
                    case EnvironmentType.Dev: return "<DEV_CLIENT_SECRET>";
                    case EnvironmentType.Prod: return "<PROD_CLIENT_SECRET>";
                    default: return "<DEV_CLIENT_SECRET>";
                }
            }
        }

        //EndPoints
        public static string VALIDATE_USER = "User/Validate";
        /// <summary>
        /// Unlike the properties around them, these endpoint fields don't vary by environment and
        /// are writable. This one ends with a query parameter name, so the caller appends the
        /// device id directly.
        /// </summary>
        public static string SAVE_DEVICEID = "AppConfiguration/SaveScanDeviceId?ScanDeviceId=";

        /// <summary>
        /// Dev uses the unversioned path while UAT and Prod use the v2 path; the fallback uses the
        /// unversioned route in lower case.
        /// </summary>
        public static string GET_SCAN_CODE
        {
            get
            {
                switch (_activeEnvironment)
                {
                    case EnvironmentType.Dev: return "ScanCode/Savedetails";
                    case EnvironmentType.UAT: return "v2/ScanCode/Savedetails";
                    case EnvironmentType.Prod: return "v2/ScanCode/Savedetails";
                    default: return "scancode/savedetails";
                }
            }
        }

        /// <summary>
        /// Dev, UAT and Prod share one path, and only the fallback drops the leading segment. Every
        /// value ends with the package id parameter for the caller to append.
        /// </summary>
        public static string GET_APP_CONFIGURATIONS
        {
            get
            {
                switch (_activeEnvironment)
                {
                    case EnvironmentType.Dev: return "ECAAppManagerAPI/v2/AppConfiguration/GetAppConfigurations?AppPackageId=";
                    case EnvironmentType.UAT: return "ECAAppManagerAPI/v2/AppConfiguration/GetAppConfigurations?AppPackageId=";
                    case EnvironmentType.Prod: return "ECAAppManagerAPI/v2/AppConfiguration/GetAppConfigurations?AppPackageId=";
                    default: return "v2/AppConfiguration/GetAppConfigurations?AppPackageId=";
                }
            }
        }
    }

    public class URLConstants
    {        
        /// <summary>
        /// Each _LBL value is the key looked up in LoadURLs's dictionary and must match the
        /// incoming key exactly; the _VAL fields start empty and hold the loaded links.
        /// </summary>
        public static string NO_CODES_PRESENT_LBL = "NO_CODES_PRESENT";
        public static string NO_CODES_PRESENT_VAL = "";
        public static string SCHEME_INFO_LBL = "SCHEME_INFO";
        public static string SCHEME_INFO_VAL = "";
        public static string SUBMIT_FEEDBACK_LBL = "SUBMIT_FEDBACK";
        public static string SUBMIT_FEEDBACK_VAL = "";
        public static string HOW_TO_VERIFY_LBL = "HOW_TO_VERIFY";
        public static string HOW_TO_VERIFY_VAL = "";
        public static string TERMS_AND_CONDITIONS_LBL = "TERMS_AND_CONDITIONS";
        public static string TERMS_AND_CONDITIONS_VAL = "";

        /// <summary>
        /// Processes the five links in a fixed order through the indexer, and nothing is caught
        /// here. A null map or a missing key throws, leaving the links already processed updated
        /// and the rest unchanged.
        /// </summary>
        public static void LoadURLs(Dictionary<string, string> data)
        {
            if (!string.IsNullOrEmpty(data[URLConstants.NO_CODES_PRESENT_LBL]))
            {
                if (data[URLConstants.NO_CODES_PRESENT_LBL].Contains("http://") || data[URLConstants.NO_CODES_PRESENT_LBL].Contains("https://"))
                {
                    URLConstants.NO_CODES_PRESENT_VAL = data[URLConstants.NO_CODES_PRESENT_LBL];
                }
                else
                {
                    URLConstants.NO_CODES_PRESENT_VAL = "https://" + data[URLConstants.NO_CODES_PRESENT_LBL];
                }
            }
            else
            {
                URLConstants.NO_CODES_PRESENT_VAL = data[URLConstants.NO_CODES_PRESENT_LBL];
            }

            if (!string.IsNullOrEmpty(data[URLConstants.SCHEME_INFO_LBL]))
            {
                if (data[URLConstants.SCHEME_INFO_LBL].Contains("http://") || data[URLConstants.SCHEME_INFO_LBL].Contains("https://"))
                {
                    URLConstants.SCHEME_INFO_VAL = data[URLConstants.SCHEME_INFO_LBL];
                }
                else
                {
                    URLConstants.SCHEME_INFO_VAL = "https://" + data[URLConstants.SCHEME_INFO_LBL];
                }
            }
            else
            {
                URLConstants.SCHEME_INFO_VAL = data[URLConstants.SCHEME_INFO_LBL];
            }

            if (!string.IsNullOrEmpty(data[URLConstants.SUBMIT_FEEDBACK_LBL]))
            {
                if (data[URLConstants.SUBMIT_FEEDBACK_LBL].Contains("http://") || data[URLConstants.SUBMIT_FEEDBACK_LBL].Contains("https://"))
                {
                    URLConstants.SUBMIT_FEEDBACK_VAL = data[URLConstants.SUBMIT_FEEDBACK_LBL];
                }
                else
                {
                    URLConstants.SUBMIT_FEEDBACK_VAL = "https://" + data[URLConstants.SUBMIT_FEEDBACK_LBL];
                }
            }
            else
            {
                URLConstants.SUBMIT_FEEDBACK_VAL = data[URLConstants.SUBMIT_FEEDBACK_LBL];
            }

            if (!string.IsNullOrEmpty(data[URLConstants.HOW_TO_VERIFY_LBL]))
            {
                if (data[URLConstants.HOW_TO_VERIFY_LBL].Contains("http://") || data[URLConstants.HOW_TO_VERIFY_LBL].Contains("https://"))
                {
                    URLConstants.HOW_TO_VERIFY_VAL = data[URLConstants.HOW_TO_VERIFY_LBL];
                }
                else
                {
                    URLConstants.HOW_TO_VERIFY_VAL = "https://" + data[URLConstants.HOW_TO_VERIFY_LBL];
                }
            }
            else
            {
                URLConstants.HOW_TO_VERIFY_VAL = data[URLConstants.HOW_TO_VERIFY_LBL];
            }

            if (!string.IsNullOrEmpty(data[URLConstants.TERMS_AND_CONDITIONS_LBL]))
            {
                if (data[URLConstants.TERMS_AND_CONDITIONS_LBL].Contains("http://") || data[URLConstants.TERMS_AND_CONDITIONS_LBL].Contains("https://"))
                {
                    URLConstants.TERMS_AND_CONDITIONS_VAL = data[URLConstants.TERMS_AND_CONDITIONS_LBL];
                }
                else
                {
                    URLConstants.TERMS_AND_CONDITIONS_VAL = "https://" + data[URLConstants.TERMS_AND_CONDITIONS_LBL];
                }
            }
            else
            {
                URLConstants.TERMS_AND_CONDITIONS_VAL = data[URLConstants.TERMS_AND_CONDITIONS_LBL];
            }
        }
    }
}
