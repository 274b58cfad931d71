/*
 * Holds backend settings as plain properties: encryption key/IV pairs, mail, Flutterwave, Grok,
 * Google, AWS S3 and local storage, Dojah, Termii, Firebase, site URLs and service keys. It has no
 * logic, so each value is whatever the code that fills it assigns. A property with an initializer
 * keeps its default only when nothing overwrites it, and every other string stays null until set.
 */
namespace JalriTia.Domain.Models.BaseModels
{
    public class AppSetting
    {
        /// <summary>
        /// These are two separate key/IV pairs, and nothing here links one pair to the other; each
        /// value is a plain string whose format is up to the code that reads it.
        /// </summary>
        public string InnerSymetricEncryptKey { get; set; }
        public string InnerSymetricEncryptIV { get; set; }

        public string SymetricEncryptKey { get; set; }
        public string SymetricEncryptIV { get; set; }
        #region Orher Config =========Section Start
        public string SendGridEmailApiKey { get; set; }
        public string SendGridSourceName { get; set; }
        /// <summary>
        /// SmtpHost defaults to an empty string rather than null, so a null check alone does not
        /// show that it is unset.
        /// </summary>
        public string SmtpHost { get; set; } = "";
        public string SmtpEmailAddress { get; set; }
        public string SmtpPassword { get; set; }
        public int SmtpPort { get; set; } = 465;
        /// <summary>
        /// Newsletter mail has its own address and password, but this class has no separate
        /// newsletter host or port.
        /// </summary>
        public string NewsletterSmtpEmailAddress { get; set; }
        public string NewsletterSmtpPassword { get; set; }

        #endregion Orher Config =========Section End

        #region Flutterwave integration ==========Section Start
        /// <summary>
        /// FlutterWaveBaseURL defaults to a sandbox host, FlutterWaveV3BaseURL to the live API
        /// host, and FlutterWaveAuthBaseURL to its own identity host.
        /// </summary>
        public string FlutterWaveBaseURL { get; set; } = "https://developersandbox-api.flutterwave.com";
        public string FlutterWaveAuthBaseURL { get; set; } = "https://idp.flutterwave.com";
        public string FlutterWaveV3BaseURL { get; set; } = "https://api.flutterwave.com";
        public string FlutterWavePublicKey { get; set; }
        public string FlutterWaveSecretKey { get; set; }
        public string FlutterWaveClientId { get; set; }
        public string FlutterWaveClientSecret { get; set; }
        public string FlutterWaveSubscriptionPlanId { get; set; }
        /// <summary>
        /// The three redirect URLs have no defaults and stay null until set.
        /// </summary>
        public string FlutterWaveRedirectUrl { get; set; }
        public string FlutterWavePublishRedirectUrl { get; set; }
        public string FlutterWaveAdminRedirectUrl { get; set; }
        #endregion Flutterwave integration ==========Section End


        public string GrokAPiKey { get; set; }
        public string GrokModel { get; set; }
        public string GrokApiBaseURl { get; set; }
        public string GrokApiPathUrl { get; set; }

        public string ForAccountRecordApiBaseUrl { get; set; }
        public string APiJwtToken { get; set; }

        #region Google drive ==========Section Start
        public string GoogleToken { get; set; }
        public string GoogleCloudApiKeyPath { get; set; }
        #endregion Google drive ==========Section End
         
        #region AWS storage ==========Section Start
        public string AWSS3BucketName { get; set; }
        /// <summary>
        /// AWSS3Region has a fixed default region, and AWSS3PublicBaseUrl defaults to an empty
        /// string, not null.
        /// </summary>
        public string AWSS3Region { get; set; } = "us-east-1";
        public string AWSS3PublicBaseUrl { get; set; } = "";
        /// <summary>
        /// The three local storage roots are relative paths, so where files land depends on how the
        /// reading code resolves them.
        /// </summary>
        public string LocalImageStorageRootPath { get; set; } = "App_Data/ComicPages";
        public string LocalPrintFileStorageRootPath { get; set; } = "App_Data/PrintReadyFiles";
        public string LocalManuscriptStorageRootPath { get; set; } = "App_Data/ManuscriptSourceFiles";
        public string AWSNoReplyEmailAddress { get; set; } = "no-reply@jalritia.example";
        public string AWSSupportEmailAddress { get; set; } = "support@jalritia.example";
        public string AWSPaymentEmailAddress { get; set; } = "payment@jalritia.example";
        #endregion AWS storage ==========Section End

        /// <summary>
        /// Defaults to 10 items per page; zero or negative values are not rejected here.
        /// </summary>
        public int PaginationPageSize { get; set; } = 10;
        public string DbConnectionString { get; set; }

        /// <summary>
        /// Both verification expiries default to 12 months, and KycPendingAttemptExpiryHours
        /// defaults to 48 hours; only the property names carry the units.
        /// </summary>
        public int KycVerificationExpiryInMonths { get; set; } = 12;
        public int UserVerificationExpiryInMonths { get; set; } = 12;
        public string DojahAppId { get; set; }
        public string DojahPrivateKey { get; set; }
        public string DojahWebhookSecret { get; set; }
        public string DojahPublicKey { get; set; }
        public string DojahWidgetId { get; set; }
        public string DojahBusinessWidgetId { get; set; }
        /// <summary>
        /// DojahBaseUrl defaults to Dojah's sandbox host.
        /// </summary>
        public string DojahBaseUrl { get; set; } = "https://sandbox.dojah.io";
        public int KycPendingAttemptExpiryHours { get; set; } = 48;

        public string TermiiApiKey { get; set; }
        public string TermiiSecretKey { get; set; }
        public string TermiiBaseUrl { get; set; } = "https://v3.api.termii.com";
        public string TermiiSenderId { get; set; } = "JalriTia";

        public string FirebaseServiceAccountJson { get; set; }
        /// <summary>
        /// Both default base URLs end with a trailing slash.
        /// </summary>
        public string WebBaseUrl { get; set; } = "https://jalritia.example/";
        public string PublishBaseUrl { get; set; } = "https://publish.jalritia.example/";

        public string CentralWebhookSecret { get; set; }

        public string VelbeliaWebhookBaseUrl { get; set; }

        public string PortalServiceKey { get; set; }

        public string AudioModerationServiceKey { get; set; }

        // Default store URLs for links where the device is not known.
        public string PlayStoreUrl { get; set; } = "https://play.google.com/store/apps/details?id=your.package";
        /// <summary>
        /// Like PlayStoreUrl, these store links have non-empty defaults, so they are null only if
        /// set to null.
        /// </summary>
        public string AppStoreUrl { get; set; } = "https://apps.apple.com/app/idYOURID";
        public string MicrosoftStoreUrl { get; set; } = "https://apps.microsoft.com/store/detail/yourapp/9NBLGGHXXXXX";



    }
}
