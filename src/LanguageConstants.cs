/*
 * Holds the interface text as pairs of public static strings: each _LBL field is a lookup key, and
 * its matching _VAL field holds the current text. LoadLanguageContent picks a language by id,
 * builds a key-to-text dictionary from literals, sets Configuration.IsLTR, fills any key the
 * language lacks from the current _VAL, and passes the result to LoadLanguage. LoadLanguage then
 * copies each entry into its _VAL field. Because everything is static and mutable, the last load
 * wins for every reader, and switching language means calling LoadLanguageContent again.
 */
using System;
using System.Collections.Generic;

namespace AlvoNix
{
    /// <summary>
    /// Only static members are used; an instance carries no state.
    /// </summary>
    public class LanguageConstants
    {
        public LanguageConstants()
        {
        }

        public static bool IsArabic = false;


        #region Keys
        /// <summary>
        /// The _LBL values are dictionary keys, not display text, and a branch must use exactly
        /// these strings. The fields are not readonly and are read at call time, so changing one at
        /// run time changes which key is looked up.
        /// </summary>
        public static string SETTINGS_LBL = "Settings";
        public static string PREFERENCES_LBL = "PREFERENCES";
        public static string HELP_LBL = "HELP";
        public static string SCHEME_LBL = "Scheme Information";
        public static string VERIFY_LBL = "How to Verify?";
        public static string ABOUT_LBL = "ABOUT";
        public static string LANGUAGE_LBL = "Language";
        public static string JalneNor_LBL = "JalneNor Plc.";

        /// <summary>
        /// These _VAL fields receive the loaded text; before any load they hold their initializers.
        /// </summary>
        public static string SETTINGS_VAL = "Settings";
        public static string PREFERENCES_VAL = "PREFERENCES";
        public static string HELP_VAL = "HELP";
        public static string SCHEME_VAL = "Scheme Information";
        public static string VERIFY_VAL = "How to Verify?";
        public static string ABOUT_VAL = "ABOUT";
        public static string LANGUAGE_VAL = "Language";
        public static string JalneNor_VAL = "JalneNor Plc.";

        public static string ABOUT_SCHEME_VAL = "";
        public static string CONTACT_NUMBER_VAL = "";
        public static string EMAIL_VAL = "";

        /// <summary>
        /// For these three keys the key differs from the display wording, such as Aboutthescheme
        /// for "About the scheme", so a branch must use the run-together form.
        /// </summary>
        public static string ABOUT_SCHEME_LBL = "Aboutthescheme";
        public static string CONTACT_NUMBER_LBL = "Contactnumber";
        public static string EMAIL_LBL = "Email";
        public static string TERMS_AND_CONDITIONS_LBL = "Terms And Conditions";
        public static string TERMS_AND_CONDITIONS_VAL = "";
        public static string ENTER_CODE_MANUAL_LBL = "ENTERCODEMANUAL";
        public static string ENTER_CODE_MANUAL_VAL = "";
        public static string ENTER_CODE_HERE_LBL = "ENTERCODEMHERE";
        public static string ENTER_CODE_HERE_VAL = "";
        public static string NETWORK_ALERT_LBL = "NetworkAlert";
        public static string NETWORK_ALERT_VAL = "Please check your network connection.";
        public static string NO_SCAN_CODE_LBL = "NoScanCode";
        public static string NO_SCAN_CODE_VAL = "";
        public static string ENTER_CODE_LBL = "EnterCode";
        public static string ENTER_CODE_VAL = "";
        public static string ALERT_OK_LBL = "OK";
        public static string ALERT_OK_VAL = "OK";
        public static string PRODUCT_LBL = "Product";
        public static string PRODUCT_VAL = "";
        public static string SCAN_CODE_LBL = "Code";
        public static string SCAN_CODE_VAL = "";
        public static string SCAN_BRAND_LBL = "Brand";
        public static string SCAN_BRAND_VAL = "";
        public static string SCAN_TYPE_LBL = "Type";
        public static string SCAN_TYPE_VAL = "";
        public static string GO_TO_FEEDBACK_LBL = "GoToFeedback";
        public static string GO_TO_FEEDBACK_VAL = "";

        public static string ACCOUNT_LBL = "Account";
        public static string ACCOUNT_VAL = "";
        public static string DEVICEID_LBL = "DeviceID";
        public static string DEVICEID_VAL = "";
        public static string LOGIN_LBL = "Login";
        public static string LOGIN_VAL = "";
        public static string USERNAME_LBL = "Username";
        public static string USERNAME_VAL = "";
        public static string PWD_LBL = "Password";
        public static string PWD_VAL = "";
        public static string ENTER_UN_LBL = "EnterUserName";
        public static string ENTER_UN_VAL = "";
        public static string ENTER_PW_LBL = "EnterPassword";
        public static string ENTER_PW_VAL = "";
        public static string ENTER_BOTH_LBL = "EnterBoth";
        public static string ENTER_BOTH_VAL = "";
        public static string INVALID_CREDENTIALS_LBL = "InvalidCredentials";
        public static string INVALID_CREDENTIALS_VAL = "";
        public static string COPIED_LBL = "Copied";
        public static string COPIED_VAL = "";
        public static string PRODUCT_DESCRIPTION_LBL = "ProductDescription";
        public static string PRODUCT_DESCRIPTION_VAL = "";
        public static string PACKING_DATE_LBL = "PackingDate";
        public static string PACKING_DATE_VAL = "";
        public static string CUSTOMS_AUTHORITY_LBL = "CustomsAuthority";
        public static string CUSTOMS_AUTHORITY_VAL = "";
        public static string CLEARANCE_DATE_LBL = "CustomersClearanceDate";
        public static string CLEARANCE_DATE_VAL = "";
        public static string CONTACT_ADMIN_LBL = "ContactAdmin";
        public static string CONTACT_ADMIN_VAL = "";
        public static string UNABLE_TO_VERIFY_LBL = "UnableToVerify";
        public static string UNABLE_TO_VERIFY_VAL = "";
        public static string SKIP_LBL = "Skip";
        public static string SKIP_VAL = "";
        public static string MANUFACTURER_LBL = "Manufacturer";
        public static string MANUFACTURER_VAL = "";
        public static string PACKING_LOCATION_LBL = "PackingLocation";
        public static string PACKING_LOCATION_VAL = "";
        public static string COUNTRY_OF_ORIGIN_LBL = "CountryOfOrigin";
        public static string COUNTRY_OF_ORIGIN_VAL = "";
        public static string PRODUCTION_DATE_LBL = "ProductionDate";
        public static string PRODUCTION_DATE_VAL = "";

        /// <summary>
        /// Mixed-case names like these still take part in loading, because the fill step in
        /// LoadLanguageContent matches only the _LBL suffix, not the case of the prefix.
        /// </summary>
        public static string Eligible_Tax_Product_LBL = "EligibleTaxProduct";
        public static string Eligible_Tax_Product_VAL = "";
        public static string MORE_SCAN_CODES_DETECTED_LBL = "Morethanonecodedetected";
        public static string MORE_SCAN_CODES_DETECTED_VAL = "";
        public static string APPMANAGER_NOT_AVAILABLE_LBL = "Appmanagerisnotavailable";
        public static string APPMANAGER_NOT_AVAILABLE_VAL = "";

        #endregion

        /// <summary>
        /// Copies entries into _VAL fields through the dictionary indexer, so data must contain
        /// every key read here or a KeyNotFoundException is thrown, and a null dictionary throws on
        /// the first read. Assignments run one at a time, so a failure partway leaves earlier
        /// fields with the new text and later ones with the old.
        /// </summary>
        public static void LoadLanguage(Dictionary<string, string> data)
        {
            // The order of these assignments does not matter, since each reads its own key and
            // writes its own field; extra keys in data are ignored.
            MANUFACTURER_VAL = data[MANUFACTURER_LBL];
            COUNTRY_OF_ORIGIN_VAL = data[COUNTRY_OF_ORIGIN_LBL];
            PRODUCTION_DATE_VAL = data[PRODUCTION_DATE_LBL];
            PACKING_LOCATION_VAL = data[PACKING_LOCATION_LBL];
            SETTINGS_VAL = data[SETTINGS_LBL];
            PREFERENCES_VAL = data[PREFERENCES_LBL];
            HELP_VAL = data[HELP_LBL];
            SCHEME_VAL = data[SCHEME_LBL];
            VERIFY_VAL = data[VERIFY_LBL];
            ABOUT_VAL = data[ABOUT_LBL];
            LANGUAGE_VAL = data[LANGUAGE_LBL];
            JalneNor_VAL = data[JalneNor_LBL];
            ENTER_CODE_MANUAL_VAL = data[ENTER_CODE_MANUAL_LBL];
            ENTER_CODE_HERE_VAL = data[ENTER_CODE_HERE_LBL];
            NETWORK_ALERT_VAL = data[NETWORK_ALERT_LBL];
            NO_SCAN_CODE_VAL = data[NO_SCAN_CODE_LBL];
            ENTER_CODE_VAL = data[ENTER_CODE_LBL];
            ALERT_OK_VAL = data[ALERT_OK_LBL];
            PRODUCT_VAL = data[PRODUCT_LBL];
            SCAN_CODE_VAL = data[SCAN_CODE_LBL];
            SCAN_BRAND_VAL = data[SCAN_BRAND_LBL];
            SCAN_TYPE_VAL = data[SCAN_TYPE_LBL];
            GO_TO_FEEDBACK_VAL = data[GO_TO_FEEDBACK_LBL];
            TERMS_AND_CONDITIONS_VAL = data[TERMS_AND_CONDITIONS_LBL];
            ACCOUNT_VAL = data[ACCOUNT_LBL];
            DEVICEID_VAL = data[DEVICEID_LBL];
            LOGIN_VAL = data[LOGIN_LBL];
            USERNAME_VAL = data[USERNAME_LBL];
            PWD_VAL = data[PWD_LBL];
            ENTER_UN_VAL = data[ENTER_UN_LBL];
            ENTER_PW_VAL = data[ENTER_PW_LBL];
            ENTER_BOTH_VAL = data[ENTER_BOTH_LBL];
            INVALID_CREDENTIALS_VAL = data[INVALID_CREDENTIALS_LBL];
            COPIED_VAL = data[COPIED_LBL];
            PRODUCT_DESCRIPTION_VAL = data[PRODUCT_DESCRIPTION_LBL];
            PACKING_DATE_VAL = data[PACKING_DATE_LBL];
            CUSTOMS_AUTHORITY_VAL = data[CUSTOMS_AUTHORITY_LBL];
            CLEARANCE_DATE_VAL = data[CLEARANCE_DATE_LBL];
            CONTACT_ADMIN_VAL = data[CONTACT_ADMIN_LBL];
            UNABLE_TO_VERIFY_VAL = data[UNABLE_TO_VERIFY_LBL];
            SKIP_VAL = data[SKIP_LBL];
            Eligible_Tax_Product_VAL = data[Eligible_Tax_Product_LBL];
            MORE_SCAN_CODES_DETECTED_VAL = data[MORE_SCAN_CODES_DETECTED_LBL];
            APPMANAGER_NOT_AVAILABLE_VAL = data[APPMANAGER_NOT_AVAILABLE_LBL];
            CONTACT_NUMBER_VAL = data[CONTACT_NUMBER_LBL];
            EMAIL_VAL = data[EMAIL_LBL];
            ABOUT_SCHEME_VAL = data[ABOUT_SCHEME_LBL];
        }

        /// <summary>
        /// to load language content from local data
        /// </summary>
        /// <param name="languageId">Language identifier.</param>
        public static void LoadLanguageContent(int languageId)
        {
            // Built fresh on each call, so an earlier language's dictionary carries over only
            // through the _VAL fields the fill step reads.
            var languageData = new Dictionary<string, string>();
            // Only ids 2 and 1 are matched; any other id, such as 0 or 3, falls to the last
            // branch.
            if (languageId == 2)//Arabic
            {
                // Every branch sets IsLTR, so each call overrides the direction left by the
                // previous one.
                Configuration.IsLTR = false;
                // Dictionary.Add throws on a repeated key, so each key may appear only once per
                // branch. A key that does not match an _LBL string exactly is never copied, and
                // the fill step supplies the old text instead.
                languageData.Add("Settings", "الإعدادات");
                languageData.Add("PREFERENCES", "تفضيلات");
                languageData.Add("HELP", "مساعدة");
                languageData.Add("Scheme Information", "مخطط المعلومات");
                languageData.Add("How to Verify?", "كيفية التحقق؟");
                languageData.Add("ABOUT", "حول");
                languageData.Add("Language", "لغة");
                languageData.Add("JalneNor Plc.", "دي لا رو ");
                languageData.Add("Terms And Conditions", "دي لا رو ");
                languageData.Add("ENTERCODEMANUAL", "إدخال رمز يدويا");
                languageData.Add("ENTERCODEMHERE", "أدخل رمز هنا");
                languageData.Add("NetworkAlert", "يرجى التحقق من اتصال الشبكة الخاص بك.");
                languageData.Add("NoScanCode", "غير قادر على مسح الرمز.");
                languageData.Add("EnterCode", "من فضلك ادخل الكود");
                languageData.Add("OK", "حسنا");
                languageData.Add("Product", "المنتج");
                languageData.Add("Code", "الشفرة");
                languageData.Add("Brand", "علامة تجارية");
                languageData.Add("Type", "نوع");
                languageData.Add("GoToFeedback", "هل تريد تقديم أي ملاحظات على هذا الفحص؟");

            }
            else if (languageId == 1)//English
            {
                // Each key listed here gets fixed text, so for these keys the result does not
                // depend on what was loaded before.
                Configuration.IsLTR = true;
                languageData.Add("Settings", "Settings");
                languageData.Add("PREFERENCES", "PREFERENCES");
                languageData.Add("HELP", "HELP");
                languageData.Add("Scheme Information", "Scheme Information");
                languageData.Add("How to Verify?", "How to Verify?");
                languageData.Add("ABOUT", "ABOUT");
                languageData.Add("Language", "Language");
                languageData.Add("JalneNor Plc.", "JalneNor Plc");
                languageData.Add("Terms And Conditions", "Terms And Conditions");
                languageData.Add("ENTERCODEMANUAL", "Enter Code Manually");
                languageData.Add("ENTERCODEMHERE", "Enter Code Here");
                languageData.Add("NetworkAlert", "Please check your network connection.");
                languageData.Add("NoScanCode", "Unable to scan code.");
                languageData.Add("EnterCode", "Please enter code.");
                languageData.Add("OK", "OK");
                languageData.Add("Product", "Product");
                languageData.Add("Code", "Code");
                languageData.Add("Brand", "Brand");
                languageData.Add("Type", "Type");
                languageData.Add("GoToFeedback", "Do you want to provide any feedback on this scan?");
                // Only this branch supplies the contact number, about-the-scheme and email keys;
                // the other two rely on the fill step for them.
                languageData.Add("Contactnumber", "Contact Number");
                languageData.Add("Aboutthescheme", "About the scheme");
                languageData.Add("Email", "Email");

            }
            else //French
            {
                // This branch also runs for unrecognised ids, so a bad id shows French text rather
                // than failing.
                Configuration.IsLTR = true;
                languageData.Add("Settings", "Réglages");
                languageData.Add("PREFERENCES", "Préférences");
                languageData.Add("HELP", "AIDEZ-MOI");
                languageData.Add("Scheme Information", "Informations sur le programme");
                languageData.Add("How to Verify?", "Comment vérifier?");
                languageData.Add("ABOUT", "SUR");
                languageData.Add("Language", "La langue");
                languageData.Add("JalneNor Plc.", "JalneNor Plc.");
                languageData.Add("Terms And Conditions", "Termes et conditions");
                languageData.Add("ENTERCODEMANUAL", "Entrez le code manuellement");
                languageData.Add("ENTERCODEMHERE", "Entrez le code ici");
                languageData.Add("NetworkAlert", "S'il vous plaît vérifier votre connexion réseau.");
                languageData.Add("NoScanCode", "Impossible de scanner le code.");
                languageData.Add("EnterCode", "S'il vous plaît entrer le code.");
                languageData.Add("OK", "D'accord");
                languageData.Add("Product", "Produit");
                languageData.Add("Code", "Code");
                languageData.Add("Brand", "Marque");
                languageData.Add("Type", "Type");
                languageData.Add("GoToFeedback", "Voulez-vous fournir des commentaires sur cette analyse?");
            }

            // A key the branch does not give keeps the text already loaded, so LoadLanguage finds
            // every key it reads.
            foreach (var field in typeof(LanguageConstants).GetFields())
            {
                // GetFields returns the public fields, all static here, so GetValue(null) reads
                // them; the bool IsArabic gives null under "as string". Example: loading id 1 sets
                // CONTACT_NUMBER_VAL to "Contact Number"; a later load of id 2 lacks
                // Contactnumber, so this loop re-adds it with that English text.
                var key = field.GetValue(null) as string;
                // The name test runs first, so ContainsKey is never called with the null key from
                // a non-string field, which would throw ArgumentNullException.
                if (field.Name.EndsWith("_LBL") && !languageData.ContainsKey(key))
                {
                    // Finds the value field by swapping the suffix, so every _LBL field needs a
                    // _VAL partner with the same prefix; without one, GetField returns null and
                    // the load throws.
                    languageData.Add(key, (string)typeof(LanguageConstants).GetField(field.Name.Replace("_LBL", "_VAL")).GetValue(null));
                }
            }

            // LoadLanguage copies branch text and carried-over text alike, so keys filled by the
            // loop are rewritten with the value they already had.
            LoadLanguage(languageData);
        }
    }
}
