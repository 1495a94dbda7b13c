/*
 * Holds the module's version numbers and a note on the latest change.
 */
using System.Globalization;

namespace CryptoModule
{
    internal static class Version
    {
        internal static readonly uint Major = 1; //Major version number
        internal static readonly uint Minor = 3; //Minor version number
        internal static readonly uint Revision = 0; //Revision number
        /// <summary>
        /// Joins only Major and Minor, giving "1.3"; Revision is left out.
        /// </summary>
        internal static string VersionString => Major.ToString(CultureInfo.InvariantCulture) + "." + Minor.ToString(CultureInfo.InvariantCulture);
        internal static readonly string remark = "Added support to encrypt / decrypt while copying folders";
    }
}
