/*
 * Adds the SDK license ID and SDK version, each under its own JSON key, to the fields of
 * ErrorReportingClassDef.
 */
using Newtonsoft.Json;

namespace RestApi.TableDefinition
{
    internal class SDKErrorReporting : ErrorReportingClassDef
    {
        [JsonProperty("SdkLicenseId")]
        public string SdkLicenseId { get; set; }
        [JsonProperty("SdkVersion")]
        public string SdkVersion { get; set; }
    }
}
