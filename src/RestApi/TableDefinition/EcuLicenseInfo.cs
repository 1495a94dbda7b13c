/*
 * Adds an ecuType string to the DEVICE_ID-keyed ECU license record.
 */
using Newtonsoft.Json;

namespace RestApi.TableDefinition
{
    class EcuLicenseInfo : EcuLicenseInfoClassDef
    {
        [JsonProperty("ecuType")]
        public string EcuType { get; set; }
    }
}
