/*
 * Declares Licensing, an empty class with no members or behavior.
 */
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;

namespace SDK
{
    class Licensing
    {
    }
}
