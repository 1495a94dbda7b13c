/*
 * Maps a build index entry keyed by Build_ID to string fields for project, client, ID lists, user,
 * refresh date, session setup version, ECU type, branch and software version.
 */
using Newtonsoft.Json;

namespace RestApi.TableDefinition
{
    class BuildIndex : ClassDef
    {
        /// <summary>
        /// As the only primary property, it makes GetNameOfPrimaryProperty return "Build_ID", which
        /// is the JSON name and not "BuildID".
        /// </summary>
        [PrimaryProperty(true), JsonProperty("Build_ID")]
        public string BuildID { get; set; }
        [JsonProperty("ProjectName")]
        public string ProjectName { get; set; }
        [JsonProperty("ClientName")]
        public string ClientName { get; set; }
        [JsonProperty("Infos")]
        public string Infos { get; set; }
        [JsonProperty("OEM_Client_ID")]
        public string OemClientID { get; set; }
        /// <summary>
        /// The JSON key Sub_Client_OD_List is what gets read and written, and renaming the property
        /// does not change it.
        /// </summary>
        [JsonProperty("Sub_Client_OD_List")]
        public string SubClientIDList { get; set; }
        [JsonProperty("Project_ID_List")]
        public string ProjectIDList { get; set; }
        [JsonProperty("EmergeUser")]
        public string EmergeUser { get; set; }
        [JsonProperty("Last_Refresh_Date")]
        public string LastRefreshDate { get; set; }
        [JsonProperty("Session_Setup_Version")]
        public string SessionSetupVersion { get; set; }
        [JsonProperty("ECU_Type")]
        public string EcuType { get; set; }
        [JsonProperty("Branch")]
        public string Branch { get; set; }
        [JsonProperty("SW_Version")]
        public string SWVersion { get; set; }
    }
}
