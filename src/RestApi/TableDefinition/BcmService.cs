/*
 * Adds two string fields, the total rotor increment count and the total odometer meters, to the
 * inherited service record.
 */
using Newtonsoft.Json;

namespace RestApi.TableDefinition
{
    class BcmService : ServiceInfoClassDef
    {
        [JsonProperty("SYS_INFO_MEM_Num_Rotor_Incr_Total")]
        public string SysInfoMemNumRotorIncrTotal { get; set; }
        [JsonProperty("SYS_INFO_MEM_ODO_Total_Meters")]
        public string SysInfoMemOdoTotalMeters { get; set; }
    }
}
