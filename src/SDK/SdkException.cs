/*
 * Defines an exception that carries a categorized SDK error code together with a fixed user-facing
 * description. The constructor stores the error name, its numeric code, a description looked up
 * from a table built in FillErrorDescriptions, and an optional caller detail in the inherited Data
 * dictionary, using private ErrorKeys values as keys. The public properties and GetErrorData only
 * read those four entries back. The exception message is the enum member's name, so the numeric
 * code and description must be read through the properties rather than from Message.
 */
using System;
using System.Collections.Generic;

namespace SDK
{
    /// <summary>
    /// Each instance fixes its four data entries at construction, and nothing in the class changes
    /// them afterwards.
    /// </summary>
    class SdkException : Exception
    {
        /// <summary>
        /// Codes are grouped by thousands and hundreds: each group's base value is set explicitly
        /// and the members after it take consecutive integers, so a member's code depends on its
        /// position within its group.
        /// </summary>
        public enum ErrorTypes
        {
            /// <summary>
            /// Server_Error is 1000, so No_Online_Connection becomes 1001.
            /// </summary>
            Server_Error = 1000,
            No_Online_Connection,

            /// <summary>
            /// No members follow this base value, so 2000 is the only code in this range below the
            /// file system group.
            /// </summary>
            Client_Error = 2000, 

            /// <summary>
            /// The members below become 2101 through 2105 in declared order.
            /// </summary>
            FileSystemError = 2100,
            FileSystemError_DirectoryNotFoundToCopy,
            FileSystemError_FileNotFoundToLoadFramework,
            FileSystemError_FailedToLoadFrameworkFile,
            FileSystemError_FileNotFoundToLoadProject,
            FileSystemError_FailedToLoadProjectFile,

            /// <summary>
            /// This group has no sub-members, and unlike the other base values it has an entry in
            /// the description table.
            /// </summary>
            MultiInstanceError = 2200,

            /// <summary>
            /// Process_Error at 3000 heads the build pipeline groups 3100 to 3400 and has no
            /// description of its own.
            /// </summary>
            Process_Error = 3000,

            /// <summary>
            /// The six members below take 3101 through 3106.
            /// </summary>
            PreBuildError = 3100,
            PreBuildError_ReleaseVersionError,
            PreBuildError_ParameterVersionError,
            PreBuildError_FirmwareVersionFileNotFoundError,
            PreBuildError_FirmwareVersionFileFormatError,
            PreBuildError_ModuleUserFileValidationFailed,
            PreBuildError_ModuleUserDeafultFileNotExist,

            /// <summary>
            /// The eighteen members below take 3201 through 3218; for example
            /// BuildError_CompilerRunFailed is the seventh after the base and so has code 3207.
            /// Inserting a member mid-list shifts every later code in the group.
            /// </summary>
            BuildError = 3200,
            BuildError_KeilPathError,
            BuildError_PathMissing,
            BuildError_CleanFailed,
            BuildError_CopyFailed,
            BuildError_CompilerInstructionFailed,
            BuildError_LinkerInstructionFailed,
            BuildError_CompilerRunFailed,
            BuildError_LinkerExecutionFailed,
            BuildError_HexBuilderRunFailed,
            BuildError_PostBuildSrecordToolFailed,
            BuildError_PostBuildToolsMissing,
            BuildError_PostBuildCrcToolFailed,
            BuildError_CompilerArgumentFileNotFound,
            BuildError_CompilerPathNotSet,
            BuildError_LinkerArgumentFileNotFound,
            BuildError_LinkerPathNotSet,
            BuildError_HexBuilderInputFileNotFound,
            BuildError_HexBuilderPathNotSet,

            /// <summary>
            /// The members take 3301 through 3316 in declared order, so
            /// PostBuildError_CopyBinFileFailed, placed after the unknown-exception entry, is 3315
            /// rather than sitting beside the hex copy error at 3304.
            /// </summary>
            PostBuildError = 3300,
            PostBuildError_DeleteBuildFolderFailed,
            PostBuildError_CreateBuildFolderFailed,
            PostBuildError_CreateOutputFolderFailed,
            PostBuildError_CopyHexFileFailed,
            PostBuildError_CopyVersionFileFailed,
            PostBuildError_LoadBasisVariableFileFailed,
            PostBuildError_LoadAdditionalVariableFileFailed,
            PostBuildError_VariableDuplicateError,
            PostBuildError_LoadMapFileFailed,
            PostBuildError_DefaultVariableConfigCreationError,
            PostBuildError_ExtendVariableConfigError,
            PostBuildError_FlashFileEefCreationError,
            PostBuildError_FlashFileEefxCreationError,
            PostBuildError_UNKNOWN_Exception,
            PostBuildError_CopyBinFileFailed,
            PostBuildError_VariablesNotFoundInCode,

            /// <summary>
            /// The five members below take 3401 through 3405.
            /// </summary>
            RollOutError = 3400,
            RollOutError_ReleaseVersionAlreadyExists,
            RollOutError_UploadBuildInfoToDbFailed,
            RollOutError_UploadBuildFilesFailed,
            RollOutError_UploadSoftwareDescriptionFileFailed,
            RollOutError_CopyBuildToWorkspaceFailed,

            /// <summary>
            /// The five members below take 4001 through 4005.
            /// </summary>
            License_Error = 4000,
            LicenseError_NoSdkLicenseFoundBeforeBuild,
            LicenseError_NoSdkLicenseFoundAfterBuild,
            LicenseError_SdkLicServerErrorAfterBuild,
            LicenseError_UsageDenied,
            LicenseError_RegistrationSkipped,

            /// <summary>
            /// The four members below take 5001 through 5004.
            /// </summary>
            Settings_Error = 5000,
            SettingsError_ProjectToFrameworkMismatch,
            SettingsError_NoFrameworkForProject,
            SettingsError_NoProjectFileLoaded,
            SettingsError_SetupNotValid
        }

        /// <summary>
        /// Because this enum is private, its values act as keys that outside code cannot construct
        /// directly for lookups into Data, and their names also match the public property names.
        /// </summary>
        private enum ErrorKeys { ErrorType, ErrorCode, ErrorDescription, ErrorExplicit }

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so each error type may appear only once here or
        /// every construction of this exception fails. The ten group base values other than
        /// MultiInstanceError are never added, so their descriptions come back null. The grouping
        /// comments below are only loose, since entries are matched by key and their order does not
        /// matter.
        /// </summary>
        private void FillErrorDescriptions(ref Dictionary<ErrorTypes, string> Dictionary)
        {
            Dictionary.Add(ErrorTypes.No_Online_Connection, "Could not connect to MIVALIA server. The SDK requires an active online connection.");

            
            //FileSystem Errors
            Dictionary.Add(ErrorTypes.FileSystemError_DirectoryNotFoundToCopy, "Could not find source directory to start copying process.");
            Dictionary.Add(ErrorTypes.FileSystemError_FileNotFoundToLoadFramework, "Could not find the file to load the framework setting.");
            Dictionary.Add(ErrorTypes.FileSystemError_FailedToLoadFrameworkFile, "Could not load the framework setting file. (Is the key vaild?)");
            Dictionary.Add(ErrorTypes.FileSystemError_FileNotFoundToLoadProject, "Could not find the file to load the project setting.");
            Dictionary.Add(ErrorTypes.FileSystemError_FailedToLoadProjectFile, "Could not load the project setting file. (Is the key vaild?)");

            Dictionary.Add(ErrorTypes.MultiInstanceError, "More than one instance of SDK is running. MIVALIA SDK only supports running in single instance");


            //Prebuild Errors
            Dictionary.Add(ErrorTypes.PreBuildError_ReleaseVersionError, "Server could not assign a new release Version for the current project");
            Dictionary.Add(ErrorTypes.PreBuildError_ParameterVersionError, "Server could not assign a new parameter Version for the current build. No more build numbers for todays date");
            Dictionary.Add(ErrorTypes.PreBuildError_FirmwareVersionFileFormatError, "Version file is not a *.c file");
            Dictionary.Add(ErrorTypes.PreBuildError_FirmwareVersionFileNotFoundError, "Version file could not be found.");
            Dictionary.Add(ErrorTypes.PreBuildError_ModuleUserDeafultFileNotExist, "One or more default module files does not exists in a module folder of a module that should be compiled.");
            // These license entries sit among the pre-build ones, but lookup is by key, so their
            // position has no effect.
            Dictionary.Add(ErrorTypes.LicenseError_NoSdkLicenseFoundBeforeBuild, "No SDK License found (before build process).");
            Dictionary.Add(ErrorTypes.LicenseError_NoSdkLicenseFoundAfterBuild, "No SDK License found (after build process).");
            Dictionary.Add(ErrorTypes.PreBuildError_ModuleUserFileValidationFailed, "Module code file could not be validate. Unauthorized code or wrong code found in file");
            Dictionary.Add(ErrorTypes.LicenseError_SdkLicServerErrorAfterBuild, "Could not get license entry from server.");

            //RollOut Errors
            Dictionary.Add(ErrorTypes.RollOutError_ReleaseVersionAlreadyExists, "A release version with the same name already exists on our server.");
            Dictionary.Add(ErrorTypes.RollOutError_UploadBuildInfoToDbFailed, "Could not upload build info to sever.");
            Dictionary.Add(ErrorTypes.RollOutError_UploadBuildFilesFailed, "Could not upload builded files to server.");
            Dictionary.Add(ErrorTypes.RollOutError_UploadSoftwareDescriptionFileFailed, "Could not upload software description file.");
            Dictionary.Add(ErrorTypes.RollOutError_CopyBuildToWorkspaceFailed, "Could not deliver builded files a error occures during copying");

            //Build Errors
            Dictionary.Add(ErrorTypes.BuildError_KeilPathError, "Could not find a installed Keil v4.70 compiler version with the path setting.");
            Dictionary.Add(ErrorTypes.BuildError_PathMissing, "Could not prepare build. A path is missing.");
            Dictionary.Add(ErrorTypes.BuildError_CleanFailed, "Could not prepare build. Cleaning of build folder failed.");
            Dictionary.Add(ErrorTypes.BuildError_CopyFailed, "Could not prepare build. Copying of files from framework to buildfolder failed.");
            Dictionary.Add(ErrorTypes.BuildError_CompilerInstructionFailed, "Could not prepare build. Creation of compiler instruction file failed.");
            Dictionary.Add(ErrorTypes.BuildError_LinkerInstructionFailed, "Could not prepare build. Creation of linker instruction file failed.");

            //Build executing task
            Dictionary.Add(ErrorTypes.BuildError_CompilerRunFailed, "Compiling of sdk project failed! Compiler returned error.");
            Dictionary.Add(ErrorTypes.BuildError_LinkerExecutionFailed, "Linking of sdk project failed! Linker returned error.");
            Dictionary.Add(ErrorTypes.BuildError_HexBuilderRunFailed, "Hex file cound not be created. Hex builder returned error.");
            Dictionary.Add(ErrorTypes.BuildError_PostBuildSrecordToolFailed, "Post build srecord tool run for sdk project failed. Tool returned error.");
            Dictionary.Add(ErrorTypes.BuildError_PostBuildCrcToolFailed, "Post build crc tool run for sdk project failed. Tool returned error.");

            Dictionary.Add(ErrorTypes.BuildError_PostBuildToolsMissing, "The post build method could not find the required tools.");

            Dictionary.Add(ErrorTypes.BuildError_CompilerArgumentFileNotFound, "Could not find the compiler argument file.");
            Dictionary.Add(ErrorTypes.BuildError_CompilerPathNotSet, "Compiler execution path is not set or invalid.");

            Dictionary.Add(ErrorTypes.BuildError_LinkerArgumentFileNotFound, "Could not find the linker argument file.");
            Dictionary.Add(ErrorTypes.BuildError_LinkerPathNotSet, "Linker execution path is not set or invalid.");

            Dictionary.Add(ErrorTypes.BuildError_HexBuilderInputFileNotFound, "Could not find the hex builder input file.");
            Dictionary.Add(ErrorTypes.BuildError_HexBuilderPathNotSet, "Hex builder execution path is not set or invalid.");

            //PostBuild Errors
            Dictionary.Add(ErrorTypes.PostBuildError_DeleteBuildFolderFailed, "Could not delete build folder.");
            Dictionary.Add(ErrorTypes.PostBuildError_CreateBuildFolderFailed, "Could not create build folder.");
            Dictionary.Add(ErrorTypes.PostBuildError_CreateOutputFolderFailed, "Could not create output folder.");
            Dictionary.Add(ErrorTypes.PostBuildError_CopyHexFileFailed, "Could not copy firmware hex file.");
            Dictionary.Add(ErrorTypes.PostBuildError_CopyBinFileFailed, "Could not copy firmware bin file.");
            Dictionary.Add(ErrorTypes.PostBuildError_CopyVersionFileFailed, "Could not copy version containig file.");
            Dictionary.Add(ErrorTypes.PostBuildError_LoadBasisVariableFileFailed, "Could not load basis variables file.");
            Dictionary.Add(ErrorTypes.PostBuildError_LoadAdditionalVariableFileFailed, "Could not load additional variables file.");
            Dictionary.Add(ErrorTypes.PostBuildError_VariableDuplicateError, "Unauthorized duplicate of variable found.");
            Dictionary.Add(ErrorTypes.PostBuildError_LoadMapFileFailed, "Could not load map file.");
            Dictionary.Add(ErrorTypes.PostBuildError_DefaultVariableConfigCreationError, "Could not create default variables config file.");
            Dictionary.Add(ErrorTypes.PostBuildError_ExtendVariableConfigError, "Could not extend a variables config file.");
            Dictionary.Add(ErrorTypes.PostBuildError_FlashFileEefCreationError, "Could not create firmware flash file (*.EEF)");
            Dictionary.Add(ErrorTypes.PostBuildError_FlashFileEefxCreationError, "Could not create firmware flash file (*.EEFX)");
            Dictionary.Add(ErrorTypes.PostBuildError_UNKNOWN_Exception, "Could not finish Post build. Unknown exception occurred.");
            Dictionary.Add(ErrorTypes.PostBuildError_VariablesNotFoundInCode, "Can not find specific custom user variables in code. They are declared in xml file but can not be found in code");

            //Setting Errors
            Dictionary.Add(ErrorTypes.SettingsError_ProjectToFrameworkMismatch, "The loaded project file is not supported by the current framework");
            Dictionary.Add(ErrorTypes.SettingsError_NoFrameworkForProject, "The framework referenced in the project file is not available");
            Dictionary.Add(ErrorTypes.SettingsError_NoProjectFileLoaded, "No project file loaded, cannot use SDK without loaded project");
            Dictionary.Add(ErrorTypes.SettingsError_SetupNotValid, "Project setup not valid");

            //License errors
            Dictionary.Add(ErrorTypes.LicenseError_UsageDenied, "Cannot start the tool because license is not valid. Please contact service.");
            Dictionary.Add(ErrorTypes.LicenseError_RegistrationSkipped, "Not allowed to use SDK without registration");
        }

        /// <summary>
        /// Builds a fresh table through FillErrorDescriptions on every call and looks the type up
        /// in it; a type with no entry, such as a group base value or a value cast from an
        /// undefined integer, yields null.
        /// </summary>
        private string GetErrorDescription(ErrorTypes ErrorType)
        {
            Dictionary<ErrorTypes, string> ErrorDescription = new Dictionary<ErrorTypes, string>();
            FillErrorDescriptions(ref ErrorDescription);
            string description;
            if (ErrorDescription.TryGetValue(ErrorType, out description))
                return description;
            else
                return null;
        }

        /// <summary>
        /// The base message is the member name; for example ErrorTypes.BuildError_CompilerRunFailed
        /// gives Message "BuildError_CompilerRunFailed", ErrorCode 3207 and the compiler failure
        /// text as description. ErrorExplicit holds caller-specific detail stored exactly as
        /// passed.
        /// </summary>
        public SdkException(ErrorTypes ErrorType, string ErrorExplicit) : base(ErrorType.ToString())
        {
            Data.Add(ErrorKeys.ErrorType, ErrorType.ToString());
            Data.Add(ErrorKeys.ErrorCode, (int)ErrorType);
            Data.Add(ErrorKeys.ErrorDescription, GetErrorDescription(ErrorType));
            Data.Add(ErrorKeys.ErrorExplicit, ErrorExplicit);
        }
        /// <summary>
        /// Passes an empty string, so ErrorExplicit is "" rather than null when no detail is given.
        /// </summary>
        public SdkException(ErrorTypes ErrorType) : this(ErrorType, "") {}

        /// <summary>
        /// Returns the name stored at construction, which equals the base Message.
        /// </summary>
        public string ErrorType
        {
            get { return (string)Data[ErrorKeys.ErrorType]; }
        }

        /// <summary>
        /// Unboxes the stored int; the cast holds because the constructor always stores
        /// (int)ErrorType under this key.
        /// </summary>
        public int ErrorCode
        {
            get { return (int)Data[ErrorKeys.ErrorCode]; }
        }

        /// <summary>
        /// Carries whatever GetErrorDescription returned at construction, so it is null for types
        /// without a table entry.
        /// </summary>
        public string ErrorDescription
        {
            get { return (string)Data[ErrorKeys.ErrorDescription]; }
        }

        public string ErrorExplicit
        {
            get { return (string)Data[ErrorKeys.ErrorExplicit]; }
        }

        /// <summary>
        /// Copies the four properties into out parameters in one call, with the same values and
        /// null cases as reading each property separately.
        /// </summary>
        public void GetErrorData(out string ErrorType, out int ErrorCode, out string ErrorDescription, out string ErrorExplicit)
        {
            ErrorType = this.ErrorType;
            ErrorCode = this.ErrorCode;
            ErrorDescription = this.ErrorDescription;
            ErrorExplicit = this.ErrorExplicit;
        }
    }
}
