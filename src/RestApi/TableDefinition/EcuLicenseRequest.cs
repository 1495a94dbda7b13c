/*
 * Shapes a license request for one device as strings: the inherited production info plus a
 * DEVICE_ID key, user, password, ECU type and the creating user's ID.
 */
using Newtonsoft.Json;

namespace RestApi.TableDefinition
{
    class EcuLicenseRequest : EcuLicenseProdInfoClassDef
    {
        [PrimaryProperty(true), JsonProperty("DEVICE_ID")]
        public string DeviceID { get; set; }
        [JsonProperty("USER")]
        public string User { get; set; }
        [JsonProperty("PASSWORD")]
        public string Password { get; set; }
        [JsonProperty("ecuType")]
        public string EcuType { get; set; }
        [JsonProperty("CreatedFromUniqueUserId")]
        public string CreatedFromUniqueUserId { get; set; }
    }
}
