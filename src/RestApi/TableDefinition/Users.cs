/*
 * Holds a login name, a password and a remaining license count. RemainingLicenses is the only
 * property in this class typed as a double rather than string, so its JSON value is read as a
 * number.
 */
using Newtonsoft.Json;

namespace RestApi.TableDefinition
{
    internal class Users : ClassDef
    {
        [JsonProperty("LOGIN_USERNAME")]
        public string LoginUsername { get; set; }
        [JsonProperty("REMAINING_LICENSES")]
        public double RemainingLicenses { get; set; }
        [JsonProperty("LOGIN_PASSWORD")]
        public string LoginPassword { get; set; }
    }
}
