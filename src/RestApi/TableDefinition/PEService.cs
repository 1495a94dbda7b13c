/*
 * Adds rotor increment, odometer and end-of-line air test fields to ServiceInfoClassDef, whose
 * HWID stays the PrimaryProperty. All of these values are plain strings under the listed JSON
 * keys.
 */
using Newtonsoft.Json;

namespace RestApi.TableDefinition
{
    internal class PEService : ServiceInfoClassDef
    {
        [JsonProperty("SYS_INFO_MEM_Num_Rotor_Incr_Total")]
        public string SysInfoMemNumRotorIncrTotal { get; set; }
        [JsonProperty("SYS_INFO_MEM_ODO_Total_Meters")]
        public string SysInfoMemOdoTotalMeters { get; set; }
        [JsonProperty("EOL_Test_AirPressure")]
        public string EOLTestAirPressure { get; set; }
        [JsonProperty("EOL_Test_AirFlow")]
        public string EOLTestAirFlow { get; set; }
    }
}
