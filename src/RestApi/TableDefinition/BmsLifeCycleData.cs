/*
 * Adds to the inherited life-cycle record the values under SOC_, BCF_, CM_ and SDC_MEM_ keys:
 * charge cycles, raw SOC, state of health, FCC in mAh, current and voltage calibration factors,
 * lowest and highest cell voltage, pack voltage, inbalance level, EEPROM writes, FET temperature
 * extremes, power-on, active and charging times, and eleven current-level counters. All are
 * strings, so no unit or range is enforced here.
 */
using Newtonsoft.Json;

namespace RestApi.TableDefinition
{
    class BmsLifeCycleData : LifeCycleInfoClassDef
    {
        /// <summary>
        /// The C# names keep only the tail of each JSON key, so the attribute text, not the
        /// property name, is what has to match the serialized data.
        /// </summary>
        [JsonProperty("SOC_Num_Charge_Cycles")]
        public string NumChargeCycles { get; set; }
        [JsonProperty("SOC_SOC_Raw")]
        public string SocRaw { get; set; }
        [JsonProperty("SOC_State_of_Health")]
        public string StateOfHealth { get; set; }
        [JsonProperty("SOC_FCC_mAh")]
        public string FccmAh { get; set; }
        [JsonProperty("BCF_C_Current_Calibration_Teached_Factor")]
        public string CurrentCalibrationTeachedFactor { get; set; }
        [JsonProperty("BCF_C_Voltage_Calibration_Teached_Factor")]
        public string VoltageCalibrationTeachedFactor { get; set; }
        [JsonProperty("CM_M_Lowest_Cell_Voltage")]
        public string LowestCellVoltage { get; set; }
        [JsonProperty("CM_M_Highest_Cell_Voltage")]
        public string HighestCellVoltage { get; set; }
        [JsonProperty("CM_PackVoltage")]
        public string PackVoltage { get; set; }
        [JsonProperty("CM_M_Level_of_Inbalance_V")]
        public string LevelOfInbalanceV { get; set; }
        [JsonProperty("SDC_MEM_Number_of_EEPROM_writes")]
        public string NumberOfEepromWrites { get; set; }
        /// <summary>
        /// The maximum and minimum FET temperatures are separate keys, so either one can be missing
        /// from the JSON and then stays null after deserialization.
        /// </summary>
        [JsonProperty("SDC_MEM_Temp_FET_Max_Ever")]
        public string TempFetMaxEver { get; set; }
        [JsonProperty("SDC_MEM_Temp_FET_Min_Ever")]
        public string TempFetMinEver { get; set; }
        [JsonProperty("SDC_MEM_Time_PowerOn_Total")]
        public string TimePowerOnTotal { get; set; }
        [JsonProperty("SDC_MEM_Time_State_Active")]
        public string TimeStateActive { get; set; }
        [JsonProperty("SDC_MEM_Time_State_Charging")]
        public string TimeStateCharging { get; set; }
        /// <summary>
        /// The eleven counters map one to one onto SDC_MEM_Curr_Level_Cntr_1 through _11, and
        /// adding a twelfth needs both a new property and a matching key.
        /// </summary>
        [JsonProperty("SDC_MEM_Curr_Level_Cntr_1")]
        public string CurrLevelCntr1 { get; set; }
        [JsonProperty("SDC_MEM_Curr_Level_Cntr_2")]
        public string CurrLevelCntr2 { get; set; }
        [JsonProperty("SDC_MEM_Curr_Level_Cntr_3")]
        public string CurrLevelCntr3 { get; set; }
        [JsonProperty("SDC_MEM_Curr_Level_Cntr_4")]
        public string CurrLevelCntr4 { get; set; }
        [JsonProperty("SDC_MEM_Curr_Level_Cntr_5")]
        public string CurrLevelCntr5 { get; set; }
        [JsonProperty("SDC_MEM_Curr_Level_Cntr_6")]
        public string CurrLevelCntr6 { get; set; }
        [JsonProperty("SDC_MEM_Curr_Level_Cntr_7")]
        public string CurrLevelCntr7 { get; set; }
        [JsonProperty("SDC_MEM_Curr_Level_Cntr_8")]
        public string CurrLevelCntr8 { get; set; }
        [JsonProperty("SDC_MEM_Curr_Level_Cntr_9")]
        public string CurrLevelCntr9 { get; set; }
        [JsonProperty("SDC_MEM_Curr_Level_Cntr_10")]
        public string CurrLevelCntr10 { get; set; }
        [JsonProperty("SDC_MEM_Curr_Level_Cntr_11")]
        public string CurrLevelCntr11 { get; set; }
    }
}
