/*
 * Extends the life-cycle record with counters, durations and maximum readings, each carried under
 * the JSON key given in its JsonProperty. The class declares no PrimaryProperty of its own, so it
 * relies on the HWID property inherited from LifeCycleInfoClassDef. Every value stays a string, so
 * totals and maxima are not parsed or range-checked at this level.
 */
using Newtonsoft.Json;

namespace RestApi.TableDefinition
{
    internal class PELifeCycleData : LifeCycleInfoClassDef
    {
        [JsonProperty("APP_Disp_Total_Distance")]
        public string AppDispTotalDistance { get; set; }
        [JsonProperty("SYS_INFO_Ah_Pos")]
        public string SysInfoAhPos { get; set; }
        [JsonProperty("SYS_INFO_Ah_Neg")]
        public string SysInfoAhNeg { get; set; }
        [JsonProperty("SYS_INFO_Consumption_Ave_Total")]
        public string SysInfoConsumptionAveTotal { get; set; }
        /// <summary>
        /// The four consumption keys and the four driving-time keys below use the same mode
        /// suffixes: Eco, Custom, Sport and Wheely. Adding a mode means adding one property to each
        /// group.
        /// </summary>
        [JsonProperty("SYS_INFO_M_Meas_Consumption_Mode_Eco")]
        public string SysInfoMMeasConsumptionModeEco { get; set; }
        [JsonProperty("SYS_INFO_M_Meas_Consumption_Mode_Custom")]
        public string SysInfoMMeasConsumptionModeCustom { get; set; }
        [JsonProperty("SYS_INFO_M_Meas_Consumption_Mode_Sport")]
        public string SysInfoMMeasConsumptionModeSport { get; set; }
        [JsonProperty("SYS_INFO_M_Meas_Consumption_Mode_Wheely")]
        public string SysInfoMMeasConsumptionModeWheely { get; set; }
        /// <summary>
        /// From here the C# names drop the SYS_INFO_MEM and SDC_MEM prefixes of their keys. The
        /// JsonProperty string, not the property name, is what must match the remote data.
        /// </summary>
        [JsonProperty("SYS_INFO_MEM_Time_PowerOn_Total")]
        public string TimePowerOnTotal { get; set; }
        [JsonProperty("SYS_INFO_MEM_Time_Driving_Total")]
        public string TimeDrivingTotal { get; set; }
        [JsonProperty("SYS_INFO_MEM_Time_Driving_Mode_Eco")]
        public string TimeDrivingModeEco { get; set; }
        [JsonProperty("SYS_INFO_MEM_Time_Driving_Mode_Custom")]
        public string TimeDrivingModeCustom { get; set; }
        [JsonProperty("SYS_INFO_MEM_Time_Driving_Mode_Sport")]
        public string TimeDrivingModeSport { get; set; }
        [JsonProperty("SYS_INFO_MEM_Time_Driving_Mode_Wheely")]
        public string TimeDrivingModeWheely { get; set; }
        [JsonProperty("SYS_INFO_MEM_Num_Rotor_Incr_Total")]
        public string NumRotorIncrTotal { get; set; }
        [JsonProperty("SDC_MEM_Num_EEEPROM_Write_Cylces")]
        public string EeepromWriteCycles { get; set; }
        [JsonProperty("SDC_MEM_EEEPROM_Active_Page")]
        public string EeepromActivePage { get; set; }
        [JsonProperty("SDC_MEM_DC_Voltage_Max")]
        public string DCVoltageMax { get; set; }
        [JsonProperty("SDC_MEM_DC_Current_Max")]
        public string DCCurrentMax { get; set; }
        [JsonProperty("SDC_MEM_AC_Current_Max")]
        public string ACCurrentMax { get; set; }
        [JsonProperty("SDC_MEM_Time_Derating_TEMP_FET")]
        public string TimeDeratingTempFet { get; set; }
        [JsonProperty("SDC_MEM_Num_FET_Temp_Cycles_60_100")]
        public string NumFetTempCycles { get; set; }
    }
}
