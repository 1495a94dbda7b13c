/*
 * Like ForceCacheUpdate, an empty subclass of TriggerDef told apart only by its type.
 */
using Newtonsoft.Json;

namespace RestApi.TableDefinition
{
    class ForceFileUpdate : TriggerDef
    {

    }
}
