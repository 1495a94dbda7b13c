/*
 * Release notes record whose PrimaryProperty is softwareReleasePackage, alongside the inherited
 * release date and the four language texts.
 */
using Newtonsoft.Json;

namespace RestApi.TableDefinition
{
    internal class ReleaseNotesSoftware : ReleaseNotesClassDef
    {
        [PrimaryProperty(true)]
        [JsonProperty("softwareReleasePackage")]
        public string SoftwareReleasePackage { get; set; }
    }
}
