/*
 * Pairs a tool name, marked PrimaryProperty(true), with its current release version string; both
 * use same-named JSON keys.
 */
using Newtonsoft.Json;

namespace RestApi.TableDefinition
{
    internal class ReleasedToolVersions : ClassDef
    {
        [PrimaryProperty(true)]
        [JsonProperty("ToolName")]
        public string ToolName { get; set; }
        [JsonProperty("CurrentReleaseVersion")]
        public string CurrentReleaseVersion { get; set; }
    }
}
