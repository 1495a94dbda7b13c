/*
 * Describes an SDK license entry: its ID, purchase order, target and minimum SDK versions, build
 * version prefix, expiry and status, all held as strings.
 */
using Newtonsoft.Json;

namespace RestApi.TableDefinition
{
    internal class SDKLicensing : ClassDef
    {
        [JsonProperty("uniqueNumber")]
        public string UniqueNumber { get; set; }
        /// <summary>
        /// SdkLicenseId is the PrimaryProperty. SDKErrorReporting and SessionSetup use the same key
        /// name, and SDKBuilds carries buildWithSdkLicenseId.
        /// </summary>
        [PrimaryProperty(true)]
        [JsonProperty("SdkLicenseId")]
        public string SdkLicenseId { get; set; }
        [JsonProperty("identificationOfPurchaseOrder")]
        public string IdentificationOfPurchaseOrder { get; set; }
        [JsonProperty("targetSdkVersion")]
        public string TargetSdkVersion { get; set; }
        [JsonProperty("minimumRequiredSdkVersion")]
        public string MinimumRequiredSdkVersion { get; set; }
        [JsonProperty("buildVersionPrefix")]
        public string BuildVersionPrefix { get; set; }
        [JsonProperty("sdkLicenseValidUntil")]
        public string SdkLicenseValidUntil { get; set; }
        [JsonProperty("actualSdkLicenseStatus")]
        public string ActualSdkLicenseStatus { get; set; }
    }
}
