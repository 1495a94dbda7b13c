/*
 * Describes an SDK build record with build number, user ID, timestamp, firmware version and
 * license ID, all held as strings.
 */
using Newtonsoft.Json;

namespace RestApi.TableDefinition
{
    internal class SDKBuilds : ClassDef
    {
        [JsonProperty("uniqueBuildNumber")]
        public string UniqueBuildNumber { get; set; }
        [JsonProperty("buildFromUniqueUserId")]
        public string BuildFromUniqueUserId { get; set; }
        [JsonProperty("buildDateTime")]
        public string BuildDateTime { get; set; }
        /// <summary>
        /// The property marked PrimaryProperty(true) here is the firmware version, not the
        /// uniqueBuildNumber field above.
        /// </summary>
        [PrimaryProperty(true)]
        [JsonProperty("buildFirmwareVersion")]
        public string BuildFirmwareVersion { get; set; }
        [JsonProperty("buildWithSdkLicenseId")]
        public string BuildWithSdkLicenseId { get; set; }
    }
}
