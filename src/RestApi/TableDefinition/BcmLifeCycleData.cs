/*
 * Adds to the inherited life-cycle record the values under these JSON keys: total display
 * distance, average and per-mode consumption, power-on and per-mode driving times, EEEPROM write
 * cycles and active page, and maximum DC current and voltage. Every value is kept as a string, so
 * units and numeric conversion are left to the code that fills or reads it.
 */
using Newtonsoft.Json;

namespace RestApi.TableDefinition
{
    class BcmLifeCycleData : LifeCycleInfoClassDef
    {
        [JsonProperty("APP_Disp_Total_Distance")]
        public string AppDispTotalDistance { get; set; }
        [JsonProperty("SYS_INFO_Consumption_Ave_Total")]
        public string SysInfoConsumptionAveTotal { get; set; }
        [JsonProperty("SYS_INFO_M_Meas_Consumption_Mode_Eco")]
        public string SysInfoMMeasConsumptionModeEco { get; set; }
        [JsonProperty("SYS_INFO_M_Meas_Consumption_Mode_Custom")]
        public string SysInfoMMeasConsumptionModeCustom { get; set; }
        [JsonProperty("SYS_INFO_M_Meas_Consumption_Mode_Sport")]
        public string SysInfoMMeasConsumptionModeSport { get; set; }
        [JsonProperty("SYS_INFO_M_Meas_Consumption_Mode_Wheely")]
        public string SysInfoMMeasConsumptionModeWheely { get; set; }
        /// <summary>
        /// From here on the C# names drop the SYS_INFO_MEM_ and SDC_MEM_ prefixes, so searching for
        /// a JSON key needs the attribute text, not the property name.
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
        [JsonProperty("SDC_MEM_Num_EEEPROM_Write_Cylces")]
        public string EeepromWriteCycles { get; set; }
        [JsonProperty("SDC_MEM_EEEPROM_Active_Page")]
        public string EeepromActivePage { get; set; }
        [JsonProperty("SDC_MEM_DC_Current_Max")]
        public string DCCurrentMax { get; set; }
        [JsonProperty("SDC_MEM_DC_Voltage_Max")]
        public string DCVoltageMax { get; set; }
    }
}
