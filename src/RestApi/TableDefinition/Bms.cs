/*
 * Same shape as Bcm: the DEVICE_ID-keyed license record plus REMARKS.
 */
using Newtonsoft.Json;

namespace RestApi.TableDefinition
{
    class Bms : EcuLicenseInfoClassDef
    {
        [JsonProperty("REMARKS")]
        public string Remarks { get; set; }
    }
}
