/*
 * Declares Database, whose only member is an empty public constructor; it holds no state or
 * behavior.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Security.Cryptography;
using System.Net.NetworkInformation;

namespace SDK
{
    class Database
    {


        /// <summary>
        /// Constructor.
        /// </summary>
        public Database()
        {
        }


    }
}
