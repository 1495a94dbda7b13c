/*
 * Holds one session setup record as a large flat set of string properties, each mapped by
 * JsonProperty to its JSON key. The fields cover license status and validity, user and company
 * details, version requirements for the tools and the DLL, feature switches, SFTP and licensing
 * database connection settings, base locations for releases and uploads, and host machine details.
 * uniqueDeviceId is the only property declared here with PrimaryProperty(true). Flags such as
 * isActiveLicense, allowDllUsage and showEolTab are strings, not bools, and nothing in this class
 * parses or validates them.
 */
using Newtonsoft.Json;

namespace RestApi.TableDefinition
{
    internal class SessionSetup : ClassDef
    {
        /// <summary>
        /// This is stored as text, so a check such as comparing against "true" depends on the exact
        /// spelling and casing of the stored value; no bool conversion happens in this class.
        /// </summary>
        [JsonProperty("isActiveLicense")]
        public string IsActiveLicense { get; set; }
        [JsonProperty("isFleetManager")]
        public string IsFleetManager { get; set; }
        [JsonProperty("userEmail")]
        public string UserEmail { get; set; }
        [JsonProperty("lastLicenseRefresh")]
        public string LastLicenseRefresh { get; set; }
        [JsonProperty("fleetName")]
        public string FleetName { get; set; }
        /// <summary>
        /// Target, current and minimum required versions for the enable tool, updater, build tool,
        /// DLL and SDK are separate strings. A plain string comparison orders "10.0" before "9.0",
        /// because '1' sorts before '9', so a version check has to parse them first.
        /// </summary>
        [JsonProperty("enableToolTargetVersion")]
        public string EnableToolTargetVersion { get; set; }
        [JsonProperty("currentEnableToolVersion")]
        public string CurrentEnableToolVersion { get; set; }
        [JsonProperty("softwareReleasePackageVersion")]
        public string SoftwareReleasePackageVersion { get; set; }
        [JsonProperty("softwareReleasePackageInstalled")]
        public string SoftwareReleasePackageInstalled { get; set; }
        [JsonProperty("projectPermission")]
        public string ProjectPermission { get; set; }
        [JsonProperty("uniqueUserId")]
        public string UniqueUserId { get; set; }
        [JsonProperty("minimumRequiredEnableToolVersion")]
        public string MinimumRequiredEnableToolVersion { get; set; }
        [JsonProperty("sessionSetupVersion")]
        public string SessionSetupVersion { get; set; }
        /// <summary>
        /// Dongle_ID keeps its underscore in both the JSON key and the C# name, unlike the
        /// camelCase keys around it.
        /// </summary>
        [JsonProperty("Dongle_ID")]
        public string Dongle_ID { get; set; }
        [JsonProperty("licenseValidUntil")]
        public string LicenseValidUntil { get; set; }
        [JsonProperty("companyName")]
        public string CompanyName { get; set; }
        [JsonProperty("companyStreet")]
        public string CompanyStreet { get; set; }
        [JsonProperty("companyCity")]
        public string CompanyCity { get; set; }
        [JsonProperty("companyZipCode")]
        public string CompanyZipCode { get; set; }
        [JsonProperty("companyCountry")]
        public string CompanyCountry { get; set; }
        [JsonProperty("userName")]
        public string UserName { get; set; }
        [JsonProperty("userSurname")]
        public string UserSurname { get; set; }
        [JsonProperty("userPhone")]
        public string UserPhone { get; set; }
        [JsonProperty("projectCode")]
        public string ProjectCode { get; set; }
        /// <summary>
        /// The switches for tabs, file decryption and DLL usage are strings like the other flags;
        /// AllowBuildToolUsage further down belongs to the same group.
        /// </summary>
        [JsonProperty("showLicensingTab")]
        public string ShowLicensingTab { get; set; }
        [JsonProperty("allowFileDecryption")]
        public string AllowFileDecryption { get; set; }
        [JsonProperty("allowDllUsage")]
        public string AllowDllUsage { get; set; }
        [JsonProperty("showEolTab")]
        public string ShowEolTab { get; set; }
        /// <summary>
        /// The SFTP host, SSH fingerprint and login are public properties like the rest, so any
        /// Newtonsoft.Json serialization of this object writes them as well.
        /// </summary>
        [JsonProperty("sftpServer")]
        public string SftpServer { get; set; }
        [JsonProperty("sftpSshFingerprint")]
        public string SftpSshFingerprint { get; set; }
        [JsonProperty("sftpUsername")]
        public string SftpUsername { get; set; }
        [JsonProperty("sftpPassword")]
        public string SftpPassword { get; set; }
        /// <summary>
        /// Licensing web server and database connection values, including the database password,
        /// are plain string properties.
        /// </summary>
        [JsonProperty("webServerLicensing")]
        public string WebServerLicensing { get; set; }
        [JsonProperty("licensingDatabaseServer")]
        public string LicensingDatabaseServer { get; set; }
        [JsonProperty("licensingDatabaseUsername")]
        public string LicensingDatabaseUsername { get; set; }
        [JsonProperty("licensingDatabasePassword")]
        public string LicensingDatabasePassword { get; set; }
        [JsonProperty("hwidAccess")]
        public string HwidAccess { get; set; }
        [JsonProperty("ignoreComPort")]
        public string IgnoreComPort { get; set; }
        [JsonProperty("createInstantSnapshot")]
        public string CreateInstantSnapshot { get; set; }
        [JsonProperty("uploadInstantSnapshotDB")]
        public string UploadInstantSnapshotDB { get; set; }
        [JsonProperty("uploadInstantSnapshotFtp")]
        public string UploadInstantSnapshotFtp { get; set; }
        /// <summary>
        /// Base locations for software releases, enable tool releases and uploads are used as
        /// given; no path joining or separator handling happens here.
        /// </summary>
        [JsonProperty("ftpBaseSoftwareReleases")]
        public string FtpBaseSoftwareReleases { get; set; }
        [JsonProperty("ftpBaseEnableToolReleases")]
        public string FtpBaseEnableToolReleases { get; set; }
        [JsonProperty("ftpBaseUploads")]
        public string FtpBaseUploads { get; set; }
        [JsonProperty("minimumRequiredEnableToolUpdaterVersion")]
        public string MinimumRequiredEnableToolUpdaterVersion { get; set; }
        [JsonProperty("minimumRequiredBuildToolVersion")]
        public string MinimumRequiredBuildToolVersion { get; set; }
        /// <summary>
        /// Host CPU, OS, screen, Windows UUID and mainboard UUID values. CPU speed and core count
        /// are stored as text, not numbers.
        /// </summary>
        [JsonProperty("hostCpuId")]
        public string HostCpuId { get; set; }
        [JsonProperty("hostCpuSpeed")]
        public string HostCpuSpeed { get; set; }
        [JsonProperty("hostCpuCores")]
        public string HostCpuCores { get; set; }
        [JsonProperty("hostCpuManufacturer")]
        public string HostCpuManufacturer { get; set; }
        [JsonProperty("hostCpuName")]
        public string HostCpuName { get; set; }
        [JsonProperty("hostCpuVersion")]
        public string HostCpuVersion { get; set; }
        [JsonProperty("hostOsVersion")]
        public string HostOsVersion { get; set; }
        [JsonProperty("hostScreenSize")]
        public string HostScreenSize { get; set; }
        [JsonProperty("hostWindowsUuid")]
        public string HostWindowsUuid { get; set; }
        [JsonProperty("hostMainboardUuid")]
        public string HostMainboardUuid { get; set; }
        [JsonProperty("minimumRequiredDllVersion")]
        public string MinimumRequiredDllVersion { get; set; }
        [JsonProperty("currentDllVersion")]
        public string CurrentDllVersion { get; set; }
        [JsonProperty("allowBuildToolUsage")]
        public string AllowBuildToolUsage { get; set; }
        [JsonProperty("actualLicenseStatus")]
        public string ActualLicenseStatus { get; set; }
        /// <summary>
        /// Change times for the license status, the active flag and the SDK license ID are separate
        /// strings, and no common format is enforced here.
        /// </summary>
        [JsonProperty("timeOfChangeLicenseStatus")]
        public string TimeOfChangeLicenseStatus { get; set; }
        [JsonProperty("timeOfChangeIsActiveLicense")]
        public string TimeOfChangeIsActiveLicense { get; set; }
        [JsonProperty("identificationOfLicensePurchaseOrder")]
        public string IdentificationOfLicensePurchaseOrder { get; set; }
        [JsonProperty("creationDateOfUserEntry")]
        public string CreationDateOfUserEntry { get; set; }

        [JsonProperty("SdkLicenseId")]
        public string SdkLicenseId { get; set; }
        [JsonProperty("currentSdkVersion")]
        public string CurrentSdkVersion { get; set; }
        /// <summary>
        /// The PrimaryProperty is uniqueDeviceId, not uniqueUserId or userEmail.
        /// </summary>
        [PrimaryProperty(true)]
        [JsonProperty("uniqueDeviceId")]
        public string UniqueDeviceId { get; set; }
        [JsonProperty("timeOfChangeSdkLicenseId")]
        public string TimeOfChangeSdkLicenseId { get; set; }
    }
}
