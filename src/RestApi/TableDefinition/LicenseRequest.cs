/*
 * Carries a license request as strings: host identifiers, the user's name, company address and
 * contact data, project code and language, and processing status fields. hostHddId is the only
 * primary property, so it is the key that ClassDef reports.
 */
using Newtonsoft.Json;

namespace RestApi.TableDefinition
{
    class LicenseRequest : ClassDef
    {
        
        [PrimaryProperty(true), JsonProperty("hostHddId")]
        public string HostHddID { get; set; }
        /// <summary>
        /// The key is spelled hostMacAdress in the JSON, and the property name does not affect what
        /// is read or written.
        /// </summary>
        [JsonProperty("hostMacAdress")]
        public string HostMacAddress { get; set; }
        /// <summary>
        /// The JSON key userName fills FirstName and userSurname fills LastName, so the C# names
        /// and the keys differ here.
        /// </summary>
        [JsonProperty("userName")]
        public string FirstName { get; set; }
        [JsonProperty("userSurname")]
        public string LastName { get; set; }
        [JsonProperty("companyName")]
        public string CompanyName { get; set; }
        [JsonProperty("companyStreet")]
        public string CompanyStreet { get; set; }
        [JsonProperty("companyZipCode")]
        public string CompanyZipCode { get; set; }
        [JsonProperty("companyCity")]
        public string CompanyCity { get; set; }
        [JsonProperty("companyCountry")]
        public string CompanyCountry { get; set; }
        [JsonProperty("userEmail")]
        public string UserEmail { get; set; }
        [JsonProperty("userPhone")]
        public string UserPhone { get; set; }
        [JsonProperty("projectCode")]
        public string ProjectCode { get; set; }
        [JsonProperty("userLanguage")]
        public string UserLanguage { get; set; }
        [JsonProperty("hostWindowsUuid")]
        public string HostWindowsUuid { get; set; }
        [JsonProperty("hostMainboardUuid")]
        public string HostMainboardUuid { get; set; }
        [JsonProperty("sequentialNumber")]
        public string SequentialNumber { get; set; }
        /// <summary>
        /// The processing status and its hash are plain strings, and this class does not compute or
        /// check the hash.
        /// </summary>
        [JsonProperty("statusOfProcessing")]
        public string StatusOfProcessing { get; set; }
        [JsonProperty("statusHash")]
        public string StatusHash { get; set; }
        [JsonProperty("sdkLicenseId")]
        public string SdkLicenseId { get; set; }
        [JsonProperty("existingUniqueUserId")]
        public string ExistingUniqueUserId { get; set; }
    }
}
