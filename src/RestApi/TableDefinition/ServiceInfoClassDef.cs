/*
 * Describes a service record whose PrimaryProperty is HW_ID. It holds the end-of-line test user,
 * time, log and measurement text, the service history, a control command with its description, and
 * client OEM, sub and project IDs, all as strings. PEService derives from this class, so keys
 * added here also appear in that type's JSON.
 */
using Newtonsoft.Json;

namespace RestApi.TableDefinition
{
    internal class ServiceInfoClassDef : ClassDef
    {
        [PrimaryProperty(true)]
        [JsonProperty("HW_ID")]
        public string HWID { get; set; }
        [JsonProperty("EOL_Test_User")]
        public string EolTestUser { get; set; }
        [JsonProperty("EOL_Test_DateTime")]
        public string EolTestDateTime { get; set; }
        /// <summary>
        /// Property and key keep the EOL_Test_Zeitmessung naming as it stands; only the key string
        /// has to match the data.
        /// </summary>
        [JsonProperty("EOL_Test_Zeitmessung")]
        public string EolTestZeitmessung { get; set; }
        [JsonProperty("EOL_Test_Log")]
        public string EolTestLog { get; set; }
        [JsonProperty("Service_History_log")]
        public string ServiceHistoryLog { get; set; }
        [JsonProperty("Control_Command")]
        public string ControlCommand { get; set; }
        [JsonProperty("Command_Description")]
        public string CommandDescription { get; set; }
        [JsonProperty("PROD_C_Client_OEM_ID")]
        public string ClientOemID { get; set; }
        [JsonProperty("PROD_C_Client_Sub_ID")]
        public string ClientSubID { get; set; }
        [JsonProperty("PROD_C_Client_Project_ID")]
        public string ClientProjectID { get; set; }
    }
}
