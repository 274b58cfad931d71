/*
 * Holds client-side settings: AD B2C sign-in values, API, currency and legal link URLs, and public
 * Flutterwave and Dojah values. ADB2CApiScopesArray is recomputed on every read from the
 * comma-separated ADB2CApiScopes string.
 */
using System;

namespace JalriTia.Domain.Models.BaseModels
{
    public class ClientAppsetting
    {
        public string ADB2CApiScopes { get; set; }
        /// <summary>
        /// Splits on commas and drops empty entries, but does not trim, so "a, b,,c" yields "a", "
        /// b" and "c". Null or whitespace-only input yields an empty array, never null.
        /// </summary>
        public string[] ADB2CApiScopesArray
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(ADB2CApiScopes))
                {
                    return ADB2CApiScopes.Split(',', StringSplitOptions.RemoveEmptyEntries);
                }

                return Array.Empty<string>();
            }
        }
        public string ADB2CAuthority { get; set; }
        public string ADB2CClientId { get; set; }
        public string ADB2CIOSKeyChainGroup { get; set; }
        public string ADB2CPolicy { get; set; }
        public string ADB2CRedirectUri { get; set; }
        public string ADB2CTentantId { get; set; }
        public string ADB2CTentantName { get; set; }
        public string ApiBaseUrl { get; set; }
        public string CurrencyConverterUrl { get; set; }
        public string PrivacyLink { get; set; }
        public string SubScriptionProductId { get; set; }
        public string FlutterwavePublicKey { get; set; }
        public string DojahAppId { get; set; }
        public string DojahPublicKey { get; set; }
        public string DojahWidgetId { get; set; }
        public string SymetricEncryptIV { get; set; }
        public string SymetricEncryptKey { get; set; }
        public string TermsLink { get; set; }

    }
}
