/*
 * Adds the enableToolVersion string to the shared error report record.
 */
using Newtonsoft.Json;

namespace RestApi.TableDefinition
{
    class EnableToolErrorReporting : ErrorReportingClassDef
    {
        [JsonProperty("enableToolVersion")]
        public string EnableToolVersion { get; set; }
    }
}
