/*
 * Holds a release date plus note text in four languages, each under its own JSON key. Each
 * subclass adds the one property it marks PrimaryProperty(true).
 */
using Newtonsoft.Json;

namespace RestApi.TableDefinition
{
    internal class ReleaseNotesClassDef : ClassDef
    {
        [JsonProperty("releaseDate")]
        public string ReleaseDate { get; set; }

        [JsonProperty("en")]
        public string EN { get; set; }
        [JsonProperty("de")]
        public string DE { get; set; }
        [JsonProperty("fr")]
        public string FR { get; set; }
        [JsonProperty("es")]
        public string ES { get; set; }
    }
}
