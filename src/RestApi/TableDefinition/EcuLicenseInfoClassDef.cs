/*
 * Extends the production-info record with a DEVICE_ID key and string fields for creation date,
 * license, license date, user, validity, serial number and the creating user's ID. Bcm, Bms and
 * EcuLicenseInfo inherit all of these fields.
 */
using Newtonsoft.Json;

namespace RestApi.TableDefinition
{
    class EcuLicenseInfoClassDef : EcuLicenseProdInfoClassDef
    {
        [PrimaryProperty(true), JsonProperty("DEVICE_ID")]
        public string DeviceID { get; set; }
        [JsonProperty("CREATION_DATE")]
        public string CreationDate { get; set; }
        [JsonProperty("LICENSE")]
        public string License { get; set; }
        [JsonProperty("LICENSE_DATE")]
        public string LicenseDate { get; set; }
        [JsonProperty("USER")]
        public string User { get; set; }
        [JsonProperty("VALID")]
        public string Valid { get; set; }
        [JsonProperty("Emerge Serial Number")]
        public string EmergeSerialnumber { get; set; }
        [JsonProperty("CreatedFromUniqueUserId")]
        public string CreatedFromUniqueUserId { get; set; }
    }
}
