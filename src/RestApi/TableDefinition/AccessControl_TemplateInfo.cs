/*
 * Defines the JSON shape shared by access-control records as strings: a projectCode key plus
 * permission, tool and package versions, allow flags, snapshot options, minimum required versions
 * and licensing credentials. AccessControl extends it, so every field here is also serialized with
 * AccessControl under the same JSON names.
 */
using Newtonsoft.Json;

namespace RestApi.TableDefinition
{
    class AccessControl_TemplateInfo : ClassDef
    {
        /// <summary>
        /// ProjectCode is the only property marked primary in this hierarchy, so ClassDef reports
        /// "projectCode" as the key name and this property's value as the key.
        /// </summary>
        [PrimaryProperty(true), JsonProperty("projectCode")]
        public string ProjectCode { get; set; }
        [JsonProperty("projectPermission")]
        public string ProjectPermission { get; set; }
        [JsonProperty("requiredEnableToolVersion")]
        public string RequiredEnableToolVersion { get; set; }
        [JsonProperty("fleetName")]
        public string FleetName { get; set; }
        [JsonProperty("softwareReleasePackage")]
        public string SoftwareReleasePackage { get; set; }
        [JsonProperty("sessionSetupVersion")]
        public string SessionSetupVersion { get; set; }
        /// <summary>
        /// The allow and upload options are strings rather than bool, so no true or false
        /// conversion happens in this class.
        /// </summary>
        [JsonProperty("allowFileDecryption")]
        public string AllowFileDecryption { get; set; }
        [JsonProperty("allowDllUsage")]
        public string AllowDllUsage { get; set; }
        [JsonProperty("allowEolTesting")]
        public string AllowEolTesting { get; set; }
        [JsonProperty("allowBuildToolUsage")]
        public string AllowBuildToolUsage { get; set; }
        [JsonProperty("allowEcuLicensing")]
        public string AllowEcuLicensing { get; set; }
        [JsonProperty("createInstantSnapshot")]
        public string CreateInstantSnapshot { get; set; }
        [JsonProperty("uploadInstantSnapshotToDB")]
        public string UploadInstantSnapshotToDB { get; set; }
        [JsonProperty("uploadInstantSnapshotToFTP")]
        public string UploadInstantSnapshotToFTP { get; set; }
        [JsonProperty("minimumRequiredEnableToolVersion")]
        public string MinimumRequiredEnableToolVersion { get; set; }
        [JsonProperty("minimumRequiredEnableToolUpdaterVersion")]
        public string MinimumRequiredEnableToolUpdaterVersion { get; set; }
        [JsonProperty("minimumRequiredBuildToolVersion")]
        public string MinimumRequiredBuildToolVersion { get; set; }
        [JsonProperty("minimumRequiredDllVersion")]
        public string MinimumRequiredDllVersion { get; set; }
        [JsonProperty("licensingUsername")]
        public string LicensingUsername { get; set; }
        [JsonProperty("licensingPassword")]
        public string LicensingPassword { get; set; }
    }
}
