/*
 * Release notes record whose PrimaryProperty is the ET_Version string.
 */
using Newtonsoft.Json;

namespace RestApi.TableDefinition
{
    internal class ReleaseNotesEnableTool : ReleaseNotesClassDef
    {
        [PrimaryProperty(true)]
        [JsonProperty("ET_Version")]
        public string ETVersion { get; set; }
    }
}
