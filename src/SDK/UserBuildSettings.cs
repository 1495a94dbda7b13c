/*
 * Holds a user's build inputs: compiler path, modules to build, and the workspace and release
 * folder paths.
 */
using System.Collections.Generic;

namespace SDK
{
    internal class UserBuildSettings
    {
        internal string KeilCompilerPath;
        internal List<SdkModule> ModulesToBuild;
        internal string CustomerWorkspaceFolderPath;
        internal string FirmwareReleaseFolderPath;
    }
}
