/*
 * Adds no properties to ClassDef; every member it has comes from that base class.
 */
using Newtonsoft.Json;

namespace RestApi.TableDefinition
{
    internal class TriggerDef : ClassDef
    {
    }
}
