using System;

namespace RestApi
{
    /// <summary>
    /// Holds the API's own version numbers; only Major and Minor reach VersionString.
    /// </summary>
    static class Version
    {
        /** Major version update w/o backward compatibility */
        static internal readonly uint Major = 1;

        /** Backward compatible minor version update */
        static internal readonly uint Minor = 11;

        /** Backward incompatible revision update (e.g. changed file server structure) */
        static internal readonly uint Revision = 0;

        /** Remark for this update release */
        static internal readonly string remark = "Added Error Reporting functions for Enable Tool";

        /** Version string according to x.y */
        static internal string VersionString
        {
            get
            {
                // Yields "major.minor", e.g. 1 and 11 give "1.11"; invariant culture keeps the
                // digits and dot stable whatever the machine locale.
                return Major.ToString(System.Globalization.CultureInfo.InvariantCulture) + '.' + Minor.ToString(System.Globalization.CultureInfo.InvariantCulture);
                //I don't use Revision here, because it makes only sense for internal builds
            }
        }
    }
}
