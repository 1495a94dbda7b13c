/*
 * Adds a REMARKS text field to the DEVICE_ID-keyed ECU license record.
 */
using Newtonsoft.Json;

namespace RestApi.TableDefinition
{
    class Bcm : EcuLicenseInfoClassDef
    {
        [JsonProperty("REMARKS")]
        public string Remarks { get; set; }
    }
}
