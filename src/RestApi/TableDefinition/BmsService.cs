/*
 * Adds one string field, the CANIN timeout reload value, to the inherited service record.
 */
using Newtonsoft.Json;

namespace RestApi.TableDefinition
{
    class BmsService : ServiceInfoClassDef
    {
        [JsonProperty("CANIN_C_Timeout_0x1B6_Reload_Value")]
        public string TimeoutReloadValue { get; set; }
    }
}
