/*
 * Extends EcuLicenseInfoClassDef with a single REMARKS text field under that JSON key.
 */
using Newtonsoft.Json;

namespace RestApi.TableDefinition
{
    internal class PE : EcuLicenseInfoClassDef
    {
        [JsonProperty("REMARKS")]
        public string Remarks { get; set; }
    }
}
