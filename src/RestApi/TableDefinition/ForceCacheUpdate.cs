/*
 * Declares no members of its own and differs from its base TriggerDef only by its type.
 */
using Newtonsoft.Json;

namespace RestApi.TableDefinition
{
    class ForceCacheUpdate : TriggerDef
    {
    }
}
