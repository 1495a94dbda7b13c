/*
 * Production info plus ecuType, with no primary property marked.
 */
using Newtonsoft.Json;

namespace RestApi.TableDefinition
{
    class EcuLicenseTemplate : EcuLicenseProdInfoClassDef
    {
        [JsonProperty("ecuType")]
        public string EcuType { get; set; }
    }
}
