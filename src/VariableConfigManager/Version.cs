/*
 * Holds version numbers. VersionString joins only Major and Minor with invariant formatting, so it
 * reads "1.1" and leaves Revision out.
 */
using System;
using System.Globalization;

namespace VariableConfigManager
{
    static class Version
    {
        internal static string VersionString => Major.ToString(CultureInfo.InvariantCulture) + "." + Minor.ToString(CultureInfo.InvariantCulture);

        internal static readonly uint Major = 1;
        internal static readonly uint Minor = 1;

        internal static readonly uint Revision = 1;

        internal static readonly string remark = "";
    }
}
