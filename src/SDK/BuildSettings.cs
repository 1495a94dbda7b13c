/*
 * Holds the default folder names, file names and tool paths for a firmware build, all set by the
 * constructor as plain relative names with no path checks; other code combines them into full
 * paths.
 */
namespace SDK
{
    /// <summary>
    /// Firmware build settings
    /// </summary>
    public class BuildSettings {
        public string SdkBuildFolderName;
        public string CompilerFolderName;
        public string PostBuildFolderName;
        public string InputFolderName;
        public string OutputFolderName;
        public string FirmwareFrameworkFolderName;
        public string SrecToolPath;
        public string CrcToolPath;
        public string FirmwareBinFileName;
        public string FirmwareHexFileNamePostMerge;
        public string FirmwareHexFileNamePreMerge;
        public string MapFileName;
        public string ExternalsfolderName;
        public string PostBuildUtilitiesFolderName;

        public BuildSettings() {
            SdkBuildFolderName = "BuildFolderSDK";
            CompilerFolderName = "Compiler";
            PostBuildFolderName = "PostBuild";
            InputFolderName = "Input";
            OutputFolderName = "Output";
            FirmwareFrameworkFolderName = "Firmware";
            FirmwareBinFileName = "SDK.bin";
            FirmwareHexFileNamePostMerge = "SDK.hex";
            FirmwareHexFileNamePreMerge = "Output.hex";
            MapFileName = "SDK.map";
            ExternalsfolderName = "Externals";
            PostBuildUtilitiesFolderName = "PostBuildTools";
            // Both tool paths are relative paths with Windows separators, so they only resolve
            // once combined with a base folder.
            SrecToolPath = "generate_firmware\\srecord-1.64-win32\\srec_cat.exe";
            CrcToolPath = "generate_firmware\\append_crc32.exe";
        }
    }
}
