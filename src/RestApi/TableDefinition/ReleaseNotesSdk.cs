/*
 * Release notes record whose PrimaryProperty is the SDK_Version string; date and language fields
 * are inherited.
 */
using Newtonsoft.Json;

namespace RestApi.TableDefinition
{
    internal class ReleaseNotesSdk : ReleaseNotesClassDef
    {
        [PrimaryProperty(true)]
        [JsonProperty("SDK_Version")]
        public string SdkVersion { get; set; }
    }
}
