/*
 * Adds to the inherited access-control record text fields for project description, auto-accept,
 * fleet-manager code, pool license and active user amounts for today and in 14 days, license type,
 * license expiry and pool creation dates. It inherits the projectCode key, so
 * ClassDef.GetValueOfPrimaryProperty returns ProjectCode for it.
 */
using Newtonsoft.Json;

namespace RestApi.TableDefinition
{
    class AccessControl : AccessControl_TemplateInfo
    {
        [JsonProperty("projectDescription")]
        public string ProjectDescription { get; set; }
        [JsonProperty("autoAccept")]
        public string AutoAccept { get; set; }
        [JsonProperty("fleetManagerProjectCode")]
        public string FleetManagerProjectCode { get; set; }
        /// <summary>
        /// Each amount is held as a string, and the class does no parsing or range checks on it.
        /// </summary>
        [JsonProperty("amountOfPoolLicensesToday")]
        public string AmountOfPoolLicensesToday { get; set; }
        [JsonProperty("amountOfPoolLicensesIn14Days")]
        public string AmountOfPoolLicensesIn14Days { get; set; }
        [JsonProperty("amountOfActiveUserToday")]
        public string AmountOfActiveUserToday { get; set; }
        [JsonProperty("amountOfActiveUserIn14Days")]
        public string AmountOfActiveUserIn14Days { get; set; }
        [JsonProperty("licenseType")]
        public string LicenseType { get; set; }
        [JsonProperty("licenseExpiryDate")]
        public string LicenseExpiryDate { get; set; }
        [JsonProperty("creationDateOfLicensePool")]
        public string CreationDateOfLicensePool { get; set; }
        [JsonProperty("lastTimeInformedAboutExpiringLicenses")]
        public string LastTimeInformedAboutExpiringLicenses { get; set; }
    }
}
