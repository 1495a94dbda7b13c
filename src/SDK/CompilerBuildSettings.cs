/*
 * Groups the paths for a build: compiler argument files, one linker argument file, and the AXF and
 * hex file paths.
 */
using System.Collections.Generic;

namespace SDK
{
    #region Additional Classes
    internal struct CompilerBuildSettings
    {
        internal List<string> CompilerArgumentFiles;
        internal string LinkerArgumentFile;
        internal string AxfFilePath;
        internal string HexFilePath;
    }

    #endregion
}
