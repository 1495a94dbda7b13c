/*
 * Describes one error report as strings: sequential number, occurrence time, type, code, details,
 * upload time, log file ID and device ID. No property is marked primary, so the ClassDef key
 * methods throw for this type and for EnableToolErrorReporting.
 */
using Newtonsoft.Json;

namespace RestApi.TableDefinition
{
    class ErrorReportingClassDef : ClassDef
    {
        [JsonProperty("sequentialNumber")]
        public string SequentialNumber { get; set; }
        [JsonProperty("errorOccurrenceTime")]
        public string ErrorOccurrenceTime { get; set; }
        [JsonProperty("errorType")]
        public string ErrorType { get; set; }
        [JsonProperty("errorCode")]
        public string ErrorCode { get; set; }
        [JsonProperty("errorExplicit")]
        public string ErrorExplicit { get; set; }
        [JsonProperty("uploadReportTime")]
        public string UploadReportTime{ get; set; }
        [JsonProperty("logFileId")]
        public string LogFileId { get; set; }
        [JsonProperty("uniqueDeviceId")]
        public string UniqueDeviceId { get; set; }
    }
}
