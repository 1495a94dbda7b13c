/*
 * Describes one life-cycle record as a flat set of string properties. Newtonsoft.Json's
 * JsonProperty binds each property to the exact JSON key used on the wire, so renaming a C#
 * property leaves the serialized key unchanged. HWID is the only property declared here with
 * PrimaryProperty(true). PELifeCycleData derives from this class and adds its own keys, so any
 * change here also reaches that subclass's serialized form.
 */
using Newtonsoft.Json;

namespace RestApi.TableDefinition
{
    internal class LifeCycleInfoClassDef : ClassDef
    {
        /// <summary>
        /// PELifeCycleData declares no PrimaryProperty of its own and inherits this one.
        /// </summary>
        [PrimaryProperty(true)]
        [JsonProperty("HW_ID")]
        public string HWID { get; set; }
        [JsonProperty("Upload_User")]
        public string UploadUser { get; set; }
        /// <summary>
        /// Upload date and upload time are separate strings rather than one timestamp, and neither
        /// is parsed at this level.
        /// </summary>
        [JsonProperty("Upload_Date")]
        public string UploadDate { get; set; }
        [JsonProperty("Upload_Time")]
        public string UploadTime { get; set; }
        [JsonProperty("Hardware_Type")]
        public string HardwareType { get; set; }
        [JsonProperty("Snapshot_Time")]
        public string SnapshotTime { get; set; }
        [JsonProperty("Snapshot_Type")]
        public string SnapshotType { get; set; }
        [JsonProperty("ET_Version")]
        public string ETVersion { get; set; }
        [JsonProperty("OEM_Client_Project_ID")]
        public string OemClientProjectID { get; set; }
        [JsonProperty("PROD_M_BSW_Ver_Release")]
        public string BswVerRelease { get; set; }
        /// <summary>
        /// The four dataset IDs are numbered properties rather than a collection, so each one maps
        /// to its own JSON key.
        /// </summary>
        [JsonProperty("BSW_C_BSW_ET_Dataset_ID1")]
        public string ETDatasetID1 { get; set; }
        [JsonProperty("BSW_C_BSW_ET_Dataset_ID2")]
        public string ETDatasetID2 { get; set; }
        [JsonProperty("BSW_C_BSW_ET_Dataset_ID3")]
        public string ETDatasetID3 { get; set; }
        [JsonProperty("BSW_C_BSW_ET_Dataset_ID4")]
        public string ETDatasetID4 { get; set; }
        [JsonProperty("BSW_C_BSW_ET_Dataset_User")]
        public string ETDatasetUser { get; set; }
        [JsonProperty("BSW_C_BSW_ET_Dataset_Date")]
        public string ETDatasetDate { get; set; }
        [JsonProperty("ERR_MEM_Trace1_a")]
        public string ErrMemTrace1a { get; set; }
        [JsonProperty("ERR_MEM_Trace1_b")]
        public string ErrMemTrace1b { get; set; }
        [JsonProperty("ERR_MEM_Trace1_c")]
        public string ErrMemTrace1c { get; set; }
    }
}
