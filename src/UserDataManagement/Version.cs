/*
 * Holds this module's own version numbers as static values; VersionString joins only Major and
 * Minor, giving "2.7", and leaves out Revision.
 */
using System;
using System.Globalization;

namespace UserDataManagement
{
    static class Version
    {
        internal static readonly uint Major = 2;
        internal static readonly uint Minor = 7;
        internal static readonly uint Revision = 0;
        internal static string VersionString { get { return Major.ToString(CultureInfo.InvariantCulture) + "." + Minor.ToString(CultureInfo.InvariantCulture); } }
        internal static readonly string remark = "Now supports System.Version class for tool versions";
    }

}
