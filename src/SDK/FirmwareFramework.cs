/*
 * Builds the compiler and linker argument files for a firmware build and holds the settings and
 * project data that drive it. A caller fills the public path fields of the ModuleManager
 * singleton, calls SetKeilPath, then calls PrepareBuild with a Settings object. PrepareBuild
 * empties the target folder, copies prebuilt object files into it, writes one compiler argument
 * file per C source of the version module and of each user-selected module, and then writes one
 * linker argument file over all object files. Settings derives every build path from the loaded
 * framework and project, and ProjectFile stores the project as encrypted XML.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;

namespace SDK
{
	/// <summary>
	/// Holds one build configuration for the whole process through the static Manager instance;
	/// every path field starts empty and has to be set before PrepareBuild, which rejects any that
	/// are still empty.
	/// </summary>
	class ModuleManager
	{
        /// <summary>
        /// These three defaults are written into each compiler argument file by the short
        /// CreateCompilerInstruction overload; the long overload lets a caller pass other strings
        /// instead.
        /// </summary>
        private const string defaultCompilerDefines =  "-DUSE_STDPERIPH_DRIVER -DSTM32F4XX";
        private const string defaultCompilerOptions = "-c --cpu Cortex-M4.fp -g -O1 --apcs=interwork --split_ldm";
        private const string defaultCompilerSuppressString = "--diag_suppress 3008,9";

		/// <summary>
		/// Protected, so outside code gets an instance only through Manager; HardwareType starts at
		/// 0 and has to be set to one of the hardware constants handled below, or argument
		/// generation throws.
		/// </summary>
		protected ModuleManager() {

            ObjectsFolderPath = "";
            KeilRootFolderPath = "";

            CompilerDefinesString = defaultCompilerDefines;
            CompilerOptionsString = defaultCompilerOptions;
            CompilerSuppressString = defaultCompilerSuppressString;

            TargetFolderPath = "";
            TargetFileName = "";
            LinkerScriptPath = "";
            MapFilePath = "";

            InputFolderPath = "";

            HardwareType = 0;
		}

        /// <summary>
        /// KeilRootFolderPath has a private setter, so this is the only way to change it; an
        /// invalid path leaves the previous value in place and returns false.
        /// </summary>
        internal bool SetKeilPath(string path)
        {
            if (Compiler.IsKeilPathValid(path))
            {
                KeilRootFolderPath = path;
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Runs the whole preparation in a fixed order and throws an SdkException at the first
        /// failed step, so compilerSettings is only complete if the method returns normally.
        /// </summary>
        internal void PrepareBuild(Settings settings, out CompilerBuildSettings compilerSettings)
        {
            // The linker file stays null until CreateLinkerInstruction succeeds at the end.
            compilerSettings = new CompilerBuildSettings() { CompilerArgumentFiles =  new List<string>(), LinkerArgumentFile = null};

            // Throws before any disk work if the project does not target the loaded framework.
            List<SdkModule> userModules = settings.GetUserSelectedModules();

            // Shared list of object files for the link: filled first with the copied prebuilt
            // objects, then extended with each compiled source's object path.
            List<string> targetObjectFiles = new List<string>();

            if (KeilRootFolderPath == "" ||
                TargetFolderPath == "" ||
                TargetFileName == "" ||
                MapFilePath == "" ||
                InputFolderPath == "" ||
                ObjectsFolderPath == "" ||
                LinkerScriptPath == "" )
            {
                Logging.WriteToLog(Logging.LoggingMsg.Error, "Cannot prepare build without folder settings!");
                throw new SdkException(SdkException.ErrorTypes.BuildError_PathMissing);
            }

            // The folder has to exist before ClearBuildFolder lists its contents.
            if (!Directory.Exists(TargetFolderPath))
                Directory.CreateDirectory(TargetFolderPath);

            // Clearing has to come before the copy, because the copy step lists every .o file in
            // the target folder; leftovers from an earlier build would otherwise be linked too.
            if (!ClearBuildFolder())
            {
                Logging.WriteToLog(Logging.LoggingMsg.Error, "Could not clear BuildFolder for build prepare");
                throw new SdkException(SdkException.ErrorTypes.BuildError_CleanFailed);
            }
            if (!CopyObjectsToBuildFolder(targetObjectFiles))
            {
                Logging.WriteToLog(Logging.LoggingMsg.Error, "Could not copy object files from framework folder to build folder");
                throw new SdkException(SdkException.ErrorTypes.BuildError_CopyFailed);
            }

            // create all compiler instruction files for all files with .c endings.
            if (!CreateCompilerInstructions(settings.frameworkSettings.versionModule, compilerSettings.CompilerArgumentFiles, targetObjectFiles))
            {
                Logging.WriteToLog(Logging.LoggingMsg.Error, "Could not create compiler instruction files");
                throw new SdkException(SdkException.ErrorTypes.BuildError_CompilerInstructionFailed);
            }

            foreach (SdkModule apiModule in userModules)
            {
                if (!CreateCompilerInstructions(apiModule, compilerSettings.CompilerArgumentFiles, targetObjectFiles))
                {
                    Logging.WriteToLog(Logging.LoggingMsg.Error, "Could not create compiler instruction files");
                    throw new SdkException(SdkException.ErrorTypes.BuildError_CompilerInstructionFailed);
                }
            }

            // Runs last because it needs the finished object list; it also sets AxfFilePath, the
            // linker output path.
            if (!CreateLinkerInstruction(targetObjectFiles, LinkerScriptPath, out compilerSettings.LinkerArgumentFile, out compilerSettings.AxfFilePath))
            {
                Logging.WriteToLog(Logging.LoggingMsg.Error, "Could not create linker instruction files");
                throw new SdkException(SdkException.ErrorTypes.BuildError_LinkerInstructionFailed);
            }
        }

        /// <summary>
        /// Processes one module folder under InputFolderPath: the full path of each .h file in it
        /// goes into the include list, and every .c file there gets its own argument file. Returns
        /// false at the first failed file, and entries already added to the two lists stay there.
        /// </summary>
        private bool CreateCompilerInstructions(SdkModule userModule, List<string> CompilerArgumentFiles, List<string> TargetObjectFiles)
        {
            List<string> includeFolders = new List<string>();
            string[] includeArr;

            // include all files with .h endings
            string folder = Path.Combine(InputFolderPath, userModule.ModuleFolderName);
            DirectoryInfo directoryInfo = new DirectoryInfo(folder);

            // Only the module's top folder is searched; files in subfolders are not picked up.
            foreach (FileInfo fileInfo in directoryInfo.GetFiles("*.h"))
            {
                includeFolders.Add(fileInfo.FullName);
            }

            includeArr = includeFolders.ToArray();

            // Create Instructions for all files with .c endings.
            foreach (FileInfo fileInfo in directoryInfo.GetFiles("*.c"))
            {
                string instructionFile;
                string objectFile;

                if (!CreateCompilerInstruction(includeArr, fileInfo.FullName, 
                    out instructionFile, 
                    out objectFile))
                    return false;

                CompilerArgumentFiles.Add(instructionFile);
                // A source file whose lowercased name matches a prebuilt object already in the
                // list maps to the same .o path, so the Contains check keeps it from being linked
                // twice.
                if (!TargetObjectFiles.Contains(objectFile))
                    TargetObjectFiles.Add(objectFile);
            }
            return true;
        }

        /// <summary>
        /// Same as the long overload, using the current option, define and suppress strings of this
        /// instance.
        /// </summary>
        internal bool CreateCompilerInstruction(string[] includeFolders, string sourceFilePath, out string instructionFilePath, out string objectFilePath)
        {
            return CreateCompilerInstruction(includeFolders, sourceFilePath, out instructionFilePath, out objectFilePath,
                CompilerOptionsString, CompilerDefinesString, CompilerSuppressString);
        }
        /// <summary>
        /// Writes a compiler argument file with one option group per line: options, one -I per
        /// include entry, suppress flags, two include folders under KeilRootFolderPath, one
        /// hardware-specific include folder, and a final line with defines, outputs and the source.
        /// Both out values stay empty if the write fails.
        /// </summary>
        internal bool CreateCompilerInstruction(string[] includeFolders, string sourceFilePath, out string instructionFilePath, out string objectFilePath, 
            string customCompilerOptionsString, string customCompilerDefinesString, string customCompilerSuppressString)
        {
            instructionFilePath = "";
            objectFilePath = "";
            
            StringBuilder startBlock = new StringBuilder();

            startBlock.AppendLine(customCompilerOptionsString);
            // adding include folders
            foreach (string includeFolder in includeFolders)
            {
                startBlock.AppendLine("-I " + Path.GetFullPath(includeFolder));
            }
            startBlock.AppendLine(customCompilerSuppressString);
            // These paths are combined with KeilRootFolderPath as it stands, so the root path has
            // to be set through SetKeilPath before this runs.
            startBlock.AppendLine("-I " + Path.Combine(KeilRootFolderPath, "ARM\\RV31\\INC"));
            startBlock.AppendLine("-I " + Path.Combine(KeilRootFolderPath, "ARM\\CMSIS\\Include"));
            switch (HardwareType)
            {
                case SdkHardware.HARDWARE_TYPE_MC:
                    startBlock.AppendLine("-I " + Path.Combine(KeilRootFolderPath, "ARM\\Inc\\ST\\STM32F4xx"));
                    break;

                case SdkHardware.HARDWARE_TYPE_BMS:
                    startBlock.AppendLine("-I " + Path.Combine(KeilRootFolderPath, "ARM\\Inc\\ST\\STM32F10x"));
                    break;

                case SdkHardware.HARDWARE_TYPE_VCU:
                    startBlock.AppendLine("-I " + Path.Combine(KeilRootFolderPath, "ARM\\Inc\\ST\\STM32F10x"));
                    break;

                // An unsupported hardware type throws instead of returning false, so PrepareBuild
                // gets this exception and not BuildError_CompilerInstructionFailed from its own
                // check.
                default:
                    throw new SdkException(SdkException.ErrorTypes.BuildError_CompilerInstructionFailed, "Hardware Type not supported by SDK compiler instruction generator: " + HardwareType);
            }

            string filename = Path.GetFileNameWithoutExtension(sourceFilePath);
            string fullSourceFilePath = Path.GetFullPath(sourceFilePath);
            // Every output name is the lowercased source name in TargetFolderPath; for example, a
            // source named Main.c gives TargetFolderPath\main, and from that main.o, main.crf,
            // main.d and main.__i.
            string targetFile = Path.Combine(TargetFolderPath, filename.ToLower());

            // The defines string becomes part of the format string itself, so it must not contain
            // braces, which string.Format would read as placeholders; {0} is the output base path,
            // {1} the full source path.
            string endBlock = string.Format(customCompilerDefinesString + " -o \"{0}.o\" --omf_browse \"{0}.crf\" --depend \"{0}.d\" \"{1}\"",
                targetFile,
                fullSourceFilePath
                );
            startBlock.AppendLine(endBlock);

            string instructionsFullPath = targetFile + ".__i";
            // Write instructions file
            try
            {
                // WriteAllText overwrites an existing argument file of the same name.
                File.WriteAllText(instructionsFullPath, startBlock.ToString());
            }
            catch (Exception ex)
            {
                Debug.Print(ex.ToString());
                return false;
            }

            // return output paths
            instructionFilePath = instructionsFullPath;
            objectFilePath = targetFile + ".o";

            return true;
        }
        /// <summary>
        /// Writes the linker argument file: a CPU line for the hardware type, one quoted full path
        /// per object, the scatter file, fixed report flags, and finally the map and .axf output
        /// paths. Objects move out of the caller's list while the file is built.
        /// </summary>
        internal bool CreateLinkerInstruction(List<string> objectFiles, string linkerScriptPath, out string instructionFilePath, out string axfFilePath)
        {
            StringBuilder instructionFile = new StringBuilder();
            // appending initial line with chip confirguration
            switch (HardwareType)
            {
                case SdkHardware.HARDWARE_TYPE_MC:
                    instructionFile.AppendLine("--cpu Cortex-M4.fp");
                    break;
                    
                case SdkHardware.HARDWARE_TYPE_BMS:
                    instructionFile.AppendLine("--cpu Cortex-M3");
                    break;

                case SdkHardware.HARDWARE_TYPE_VCU:
                    instructionFile.AppendLine("--cpu Cortex-M3");
                    break;

                default:
                    throw new SdkException(SdkException.ErrorTypes.BuildError_LinkerInstructionFailed, "Target HardwareType not supportet by SDK linker instruction generator: " + HardwareType);
            }

            // The first object whose path contains prod_data.o is removed from the caller's list
            // and written ahead of all others, so it is first in the link order; if none matches,
            // the order of the list is kept as it is.
            var firstModule = objectFiles.FirstOrDefault(x => x.Contains("prod_data.o"));
            if (firstModule != null)
            {
                objectFiles.Remove(firstModule);
                string fileName = Path.GetFullPath(firstModule);
                instructionFile.AppendLine("\"" + fileName + "\"");
            }
            
            // Relative object paths are made absolute against the current working directory.
            foreach (string objectfile in objectFiles)
            {
                    string fullPathAndFileName = Path.GetFullPath(objectfile);
                    instructionFile.AppendLine("\"" + fullPathAndFileName + "\"");
            }

            string linkerscriptAddendum = string.Format("--strict --scatter \"{0}\"", Path.GetFullPath(linkerScriptPath));
            instructionFile.AppendLine(linkerscriptAddendum);
            instructionFile.AppendLine("--no-remove");
            // append console output information
            instructionFile.AppendLine("--no-autoat --feedback=linker_feedback.log --feedback_type=unused,noiw --summary_stderr --info summarysizes --map --xref --callgraph --symbols");
            instructionFile.AppendLine("--info sizes --info totals --info unused --info veneers");

            // get all important file and path names
            string targetFileNameWithoutEnding = Path.GetFileNameWithoutExtension(TargetFileName);
            string targetFile = Path.Combine(TargetFolderPath, targetFileNameWithoutEnding);
            string targetfile_full = Path.GetFullPath(targetFile);

            // Both out paths are set before the write, so they hold values even when the method
            // returns false.
            instructionFilePath = targetfile_full + ".lnp";
            axfFilePath = targetfile_full + ".axf";

            // MapFilePath goes in as given, without being made absolute; Append rather than
            // AppendLine leaves the file without a trailing newline.
            string axfFileNameFull = string.Format("--list \"{0}\" -o \"{1}.axf\"", MapFilePath, targetfile_full);
            instructionFile.Append(axfFileNameFull);

            // put linker arguments file to disk
            try
            {
                File.WriteAllText(instructionFilePath, instructionFile.ToString());
            }
            catch (Exception ex)
            {
                Logging.WriteToLog(Logging.LoggingMsg.Exeption, ex.ToString());
                return false;
            }

            return true;
        }

        //Method deletes the contents of BuildFolderPath
        private bool ClearBuildFolder()
        {
            try
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(TargetFolderPath);

                foreach (FileInfo file in directoryInfo.GetFiles())
                {
                    file.Delete();
                }
                foreach (DirectoryInfo directory in directoryInfo.GetDirectories())
                {
                    directory.Delete(true);
                }
            }
            catch (Exception ex)
            {
                Logging.WriteToLog(Logging.LoggingMsg.Exeption, ex.ToString());
                return false;
            }

            return true;
        }
        /// <summary>
        /// Copies only the top level of ObjectsFolderPath into the target folder, overwriting files
        /// with the same name, then adds every .o file found there to objectFileList. A missing
        /// source folder throws inside DirectoryCopy and is caught here as a false result.
        /// </summary>
        private bool CopyObjectsToBuildFolder(List<string> objectFileList)
        {
            try
            {
                DirectoryCopy(ObjectsFolderPath, TargetFolderPath, false, true);

                DirectoryInfo directoryInfo = new DirectoryInfo(TargetFolderPath);
                
                // prepare objectfilestring
                foreach (FileInfo file in directoryInfo.GetFiles())
                {
                    // The compare is exact and case-sensitive, so a file ending in .O is not
                    // added.
                    if (file.Extension == ".o")
                    {
                        objectFileList.Add(file.FullName);
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.WriteToLog(Logging.LoggingMsg.Exeption, ex.ToString());
                return false;
            }

            return true;
        }
        /// <summary>
        /// Recursive copy; throws an SdkException carrying the source path if the source folder
        /// does not exist. CopyTo throws on an existing target file when overwriteFiles is false.
        /// </summary>
        private static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs, bool overwriteFiles)
        {
            // Get the subdirectories for the specified directory.
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);

            if (!dir.Exists)
            {
                throw new SdkException(SdkException.ErrorTypes.FileSystemError_DirectoryNotFoundToCopy, sourceDirName);
            }
            // The subfolder list is read before the destination is created, so a destination
            // created inside the source is not copied into itself.
            DirectoryInfo[] dirs = dir.GetDirectories();
            // If the destination directory doesn't exist, create it.
            Directory.CreateDirectory(destDirName);

            // Get the files in the directory and copy them to the new location.
            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                string temppath = Path.Combine(destDirName, file.Name);
                file.CopyTo(temppath, overwriteFiles);
            }

            // If copying subdirectories, copy them and their contents to new location.
            if (copySubDirs)
            {
                foreach (DirectoryInfo subdir in dirs)
                {
                    string temppath = Path.Combine(destDirName, subdir.Name);
                    DirectoryCopy(subdir.FullName, temppath, copySubDirs, overwriteFiles);
                }
            }
        }

        /// <summary>
        /// Build inputs read by PrepareBuild and the argument generators; every string starts empty
        /// and is set by the caller.
        /// </summary>
        internal string ObjectsFolderPath;
        internal string CompilerDefinesString;
        internal string CompilerOptionsString;
        internal string CompilerSuppressString;
        internal string TargetFolderPath;
        internal string InputFolderPath;
        internal string TargetFileName;
        internal string LinkerScriptPath;
        internal string MapFilePath;
        /// <summary>
        /// Compared against the SdkHardware constants in both argument generators and in
        /// ProjectFile.
        /// </summary>
        internal int HardwareType;

        internal string KeilRootFolderPath { get; private set; }

		// Singleton for the ModuleManager
		internal static ModuleManager Manager
		{
			get
			{
				return moduleManager;
			}
		}
		/// <summary>
		/// Created when the type is first used and never replaced, so all callers share the same
		/// paths and hardware type.
		/// </summary>
		private static ModuleManager moduleManager = new ModuleManager();
	}
    /// <summary>
    /// Serializable file containing framework information
    /// </summary>
    [Serializable]
    public class Settings
    {
        /// <summary>
        /// The framework and the project are both null after construction and are set together by
        /// OpenProjectFile or CreateAndLoadProject; most path properties below dereference them and
        /// fail until then.
        /// </summary>
        public FrameworkSettings frameworkSettings;
        public ProjectFile projectSettings;
        public BuildSettings buildSettings;

        public string FirmwareFrameworkFolderPath;
        public string FirmwareFrameworkSettingsFileName;
        public string Externalsfolderpath;
        public string PostBuildUtilitiesFolderName;
        
        public string SoftwareReleaseVersion;
        public string ParameterReleaseVersion;


        /// <summary>
        /// Filled once in the constructor from the Firmware folder and not refreshed later.
        /// </summary>
        public List<FrameworkSettings> AvailableFirmwareFrameworks;

        /// <summary>
        /// True once both the framework and the project are loaded; callers can check this before
        /// using the path properties.
        /// </summary>
        public bool IsSettingValid
        {
            get
            {
                return frameworkSettings != null && projectSettings != null;
            }
        }

        public bool ProjectSettingsMatchFrameworkVersion
        {
            get
            {
                // Throws a NullReferenceException if either settings object is still null.
                return frameworkSettings.FrameworkUniqueId == projectSettings.TargetFrameworkUniqueId;
            }
        }

        /// <summary>
        /// Looks up frameworks in a Firmware folder next to the running assembly;
        /// Directory.GetDirectories throws if that folder is missing, so construction fails.
        /// </summary>
        public Settings()
        {
            string sdkLocalExecutionPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            FirmwareFrameworkFolderPath = Path.Combine(sdkLocalExecutionPath, "Firmware");
            FirmwareFrameworkSettingsFileName = "FrameworkSettings.ffsettings";
            Externalsfolderpath = Path.Combine(sdkLocalExecutionPath, "Externals");
            PostBuildUtilitiesFolderName = "PostBuildTools";

            AvailableFirmwareFrameworks = GetAllFrameworkSettings();

            buildSettings = new BuildSettings();

            frameworkSettings = null;/* prev, must be initialized */
            projectSettings = null;/* prev, must be initialized */
        }

        public string SdkBuildFolderPath
        {
            get
            {
                // All build folders sit in one folder under the system temp path, named by
                // BuildSettings.
                return System.IO.Path.Combine(System.IO.Path.GetTempPath(), buildSettings.SdkBuildFolderName);
            }
        }
        public string CompilerFolderPath
        {
            get
            {
                return System.IO.Path.Combine(SdkBuildFolderPath, buildSettings.CompilerFolderName);
            }
        }
        public string PostBuildFolderPath
        {
            get
            {
                return System.IO.Path.Combine(SdkBuildFolderPath, buildSettings.PostBuildFolderName);
            }
        }
        public string InputFolderPath
        {
            get
            {
                return System.IO.Path.Combine(SdkBuildFolderPath, buildSettings.InputFolderName);
            }
        }
        public string OutputFolderPath
        {
            get
            {
                return System.IO.Path.Combine(SdkBuildFolderPath, buildSettings.OutputFolderName);
            }
        }
        public string KeilFolderPath
        {
            get
            {
                return Properties.Settings.Default.KeilCompilerPath;  
            }
        }

        public string MapFilePathCompiler
        {
            get
            {
                return Path.Combine(CompilerFolderPath, buildSettings.MapFileName);
            }
        }
        /// <summary>
        /// Origin paths point into the installed framework's default folder and use the encrypted
        /// file name; the matching Input paths point into the temp build input folder and use the
        /// plain name.
        /// </summary>
        public string LinkerScriptFilePathOrigin
        {
            get
            {
                // For example, a linker script file name of linker.sct gives linker.cryptsct in
                // the framework folder.
                return Path.Combine(frameworkSettings.CurrentFrameworkPath, frameworkSettings.DefaultFolderName, GetEncryptedFileName(frameworkSettings.LinkerScriptFileName));
            }
        }
        public string LinkerScriptFilePathInput
        {
            get
            {
                return Path.Combine(InputFolderPath, frameworkSettings.LinkerScriptFileName);
            }
        }

        public string FirmwareFrameworkUserTemplatePath
        {
            get
            {
                return Path.Combine(frameworkSettings.CurrentFrameworkPath, frameworkSettings.UserTemplateFolderName);
            }
        }

        public string FirmwareHexFilePathCompilerPreMerge
        {
            get
            {
                return Path.Combine(CompilerFolderPath, buildSettings.FirmwareHexFileNamePreMerge);
            }
        }

        public string FirmwareBinFilePathCompiler
        {
            get
            {
                return Path.Combine(CompilerFolderPath, buildSettings.FirmwareBinFileName);
            }
        }

        /// <summary>
        /// The PostBuild paths reuse the compiler file names but live in the post-build folder.
        /// </summary>
        public string FirmwareBinFilePathPostBuild
        {
            get
            {
                return Path.Combine(PostBuildFolderPath, buildSettings.FirmwareBinFileName);
            }
        }

        public string FirmwareHexFilePathCompilerPostMerge
        {
            get
            {
                return Path.Combine(CompilerFolderPath, buildSettings.FirmwareHexFileNamePostMerge);
            }
        }
        public string FirmwareHexFilePathPostBuild
        {
            get
            {
                return Path.Combine(PostBuildFolderPath, buildSettings.FirmwareHexFileNamePostMerge);
            }
        }
        public string VersionSourceFilePathOrigin
        {
            get
            {
                return Path.Combine(frameworkSettings.CurrentFrameworkPath, frameworkSettings.DefaultFolderName, frameworkSettings.VersionFolderName, GetEncryptedFileName(frameworkSettings.VersionSourceFileName));
            }
        }
        public string VersionSourceFilePathInput
        {
            get
            {
                return Path.Combine(InputFolderPath, frameworkSettings.VersionFolderName, frameworkSettings.VersionSourceFileName);
            }
        }
        public string VersionSourceFilePathPostBuild
        {
            get
            {
                return Path.Combine(PostBuildFolderPath, frameworkSettings.VersionSourceFileName);
            }
        }
        public string TargetLinkVariablesFilePathOrigin
        {
            get
            {
                return Path.Combine(frameworkSettings.CurrentFrameworkPath, frameworkSettings.DefaultFolderName, GetEncryptedFileName(frameworkSettings.TargetLinkVariablesFileName));
            }
        }
        public string TargetLinkVariablesFilePathInput
        {
            get
            {
                return Path.Combine(InputFolderPath, frameworkSettings.TargetLinkVariablesFileName);
            }
        }

        public string ObjectsFolderPathOrigin
        {
            get
            {
                return Path.Combine(frameworkSettings.CurrentFrameworkPath, frameworkSettings.DefaultFolderName, frameworkSettings.ObjectsFolderName);
            }
        }
        public string ObjectsFolderPathInput
        {
            get
            {
                return Path.Combine(InputFolderPath, frameworkSettings.ObjectsFolderName);
            }
        }
        public string VariableConfigFolderPathOrigin
        {
            get
            {
                return Path.Combine(frameworkSettings.CurrentFrameworkPath, frameworkSettings.DefaultFolderName, frameworkSettings.VariableConfigFolderName);
            }
        }
        public string VariableConfigFolderPathInput
        {
            get
            {
                return Path.Combine(InputFolderPath, frameworkSettings.VariableConfigFolderName);
            }
        }
        public string PostBuildUtilitiesFolderPathOrigin
        {
            get
            {
                return Path.Combine(Externalsfolderpath, PostBuildUtilitiesFolderName);
            }
        }
        public string PostBuildUtilitiesFolderPathInput
        {
            get
            {
                return Path.Combine(InputFolderPath, PostBuildUtilitiesFolderName);
            }
        }
        public string SrecExecutablePathInput
        {
            get
            {
                return Path.Combine(PostBuildUtilitiesFolderPathInput, buildSettings.SrecToolPath);
            }
        }
        public string CrcToolExecutablePathInput
        {
            get
            {
                return Path.Combine(PostBuildUtilitiesFolderPathInput, buildSettings.CrcToolPath);
            }
        }
        public string BootloaderFirmwareFilePathOrigin
        {
            get
            {
                return Path.Combine(frameworkSettings.CurrentFrameworkPath, frameworkSettings.DefaultFolderName, GetEncryptedFileName(frameworkSettings.BootloaderFileName));
            }
        }
        public string BootloaderFirmwareFilePathInput
        {
            get
            {
                return Path.Combine(InputFolderPath, frameworkSettings.BootloaderFileName);
            }
        }
        
        public string FirmwareReleaseFolderPath
        {
            get
            {
                // Depends on CustomerWorkspaceFolderPath, which is not stored in the project XML
                // and is set from the file location on create or load.
                return Path.Combine(projectSettings.CustomerWorkspaceFolderPath, projectSettings.FirmwareReleaseFolderName);
            }
        }
        
        /// <summary>
        /// Template module folders are looked up directly under the framework's user template
        /// folder, by module folder name.
        /// </summary>
        public string GetModulePathOrigin(SdkModule Module)
        {
            // this code is written atm under the premise that the files for an API are in the top-most folder
            // so EcuStationInfo would be in \\level1\\level2\\..and.so.on\\level2parent4\\Firmware\\EcuStationInfo
            return Path.Combine(FirmwareFrameworkUserTemplatePath, Module.ModuleFolderName);
        }
        public string GetModulePathCustomer(SdkModule Module)
        {
            return Path.Combine(projectSettings.CustomerWorkspaceFolderPath, Module.ModuleFolderName);
        }
        public string GetModulePathInput(SdkModule Module)
        {
            return Path.Combine(InputFolderPath, Module.ModuleFolderName);
        }
        
        /// <summary>
        /// Replaces every dot, not just the last one: a.b.c becomes a.cryptb.cryptc.
        /// </summary>
        private string GetEncryptedFileName(string fileNameWithNormalExtension)
        {
            return fileNameWithNormalExtension.Replace(".", ".crypt");
        }
        /// <summary>
        /// A subfolder counts as a framework only if it contains the settings file; a file that
        /// fails to load is skipped silently, so a broken framework is just missing from the
        /// result.
        /// </summary>
        private List<FrameworkSettings> GetAllFrameworkSettings()
        {
            // get all directories in root folder, search for Framework Settings, and import it into AvailableFirmwareFrameworks
            string[] directories = Directory.GetDirectories(FirmwareFrameworkFolderPath);
            List<FrameworkSettings> newFrameworkSettingsList = new List<FrameworkSettings>();
            
            foreach (string folder in directories)
            {
                string ffsettingsPath = Path.Combine(folder, FirmwareFrameworkSettingsFileName);
                if (File.Exists(ffsettingsPath))
                {
                    try
                    {
                        newFrameworkSettingsList.Add(FrameworkSettings.LoadFromFile(ffsettingsPath));
                    }
                    catch
                    {
                        // ignore, continue with next
                    }
                }
            }

            return newFrameworkSettingsList;

        }

        // should be superfluos now
        private bool IsFrameworkAvailable(ProjectFile project, out FrameworkSettings framework)
        {
            framework = null;
            foreach (FrameworkSettings ff in AvailableFirmwareFrameworks)
            {

                if (ff.FrameworkUniqueId == project.TargetFrameworkUniqueId)
                {
                    framework = ff;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Maps the project's saved module names to the framework's module objects in the saved
        /// order; names the framework no longer provides are dropped without error, and a name
        /// saved twice gives the module twice.
        /// </summary>
        internal List<SdkModule> GetUserSelectedModules()
        {
            if (!ProjectSettingsMatchFrameworkVersion)
            {
                throw new SdkException(SdkException.ErrorTypes.SettingsError_ProjectToFrameworkMismatch);
            }

            List<SdkModule> userModulesSelected = new List<SdkModule>();
            
            List<SdkModule> frameworkModules = frameworkSettings.sdkModules.ToList<SdkModule>();

            // fill list of selected modules with actual modules provided by the framework
            foreach (string moduleName in projectSettings.SelectedModuleNames)
            {
                // Find returns the first module with that name, so duplicate names in the
                // framework resolve to the first one.
                SdkModule possibleModule = frameworkModules.Find(x => x.Name == moduleName);
                if (possibleModule != null)
                    userModulesSelected.Add(possibleModule);
            }

            return userModulesSelected;
        }
        /// <summary>
        /// Only the names are stored, and the project file is rewritten right away; projectSettings
        /// has to be loaded first.
        /// </summary>
        internal void SetUserSelectedModules(List<SdkModule> userSelectedModules)
        {
            List<string> moduleNames = new List<string>();

            foreach (SdkModule module in userSelectedModules)
            {
                moduleNames.Add(module.Name);
            }
            projectSettings.SelectedModuleNames = moduleNames.ToArray();
            projectSettings.SaveToFile();
        }

        /// <summary>
        /// Loads and decrypts the project, then finds its framework among the scanned ones; the
        /// current project and framework are replaced only after both succeed, so a failure leaves
        /// the previous ones loaded.
        /// </summary>
        internal void OpenProjectFile(string path)
        {
            ProjectFile loadedSettings = ProjectFile.LoadFromFile(path);
            FrameworkSettings foundFramework = AvailableFirmwareFrameworks.Find(x => x.FrameworkUniqueId == loadedSettings.TargetFrameworkUniqueId);

            if (foundFramework == null) // should never happen, since ProjectFile Uid is linked to Framework Uid
            {
                throw new SdkException(SdkException.ErrorTypes.SettingsError_NoFrameworkForProject);
            }

            projectSettings = loadedSettings;
            frameworkSettings = foundFramework;

            // Saving the path lets the project be found again in a later session.
            Properties.Settings.Default.LastUsedProjectFile = path;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Creates a folder named after the project inside targetFolderPath and writes the project
        /// file into it; for example, C:\work with Demo gives C:\work\Demo\Demo.sdkproj. An
        /// existing folder is reused.
        /// </summary>
        internal void CreateAndLoadProject(string targetFolderPath, string projectName, FrameworkSettings targetFramework)
        {
            // assemble absolute file path
            string targetProjectFilePath = Path.Combine(targetFolderPath, projectName);

            // create project folder
            Directory.CreateDirectory(targetProjectFilePath);

            // fill SDK settings

            projectSettings = new ProjectFile(targetProjectFilePath, targetFramework, projectName);
                
            frameworkSettings = targetFramework;
            Properties.Settings.Default.LastUsedProjectFile = Path.Combine(projectSettings.CustomerWorkspaceFolderPath, projectSettings.CustomerProjectFileName);
            Properties.Settings.Default.Save();
        }
    }

    /// <summary>
    /// Serializable file containing customer specific information about the currently loaded firmware project
    /// </summary>
    [Serializable]
    public class ProjectFile
    {
        /// <summary>
        /// Public fields are written to the project XML; the two XmlIgnore fields below are not
        /// stored and come from the file's own location instead.
        /// </summary>
        public string ReleaseNamePrefix;
        public string DfuTargetName;
        public int ECUHardwareType;
        public string VariableConfigDescriptionHeader;
        public string VariableConfigFileNamePrefix;

        public string FirmwareReleaseFolderName;
        public string TargetFrameworkUniqueId;
        public string[] SelectedModuleNames;

        [XmlIgnore]
        internal string CustomerWorkspaceFolderPath;

        [XmlIgnore]
        internal string CustomerProjectFileName;

        public string SdkVersion;
        public string ProjectName;

        internal const string FileExtension = ".sdkproj";

        /// <summary>
        /// Fills hardware-specific names from the framework's hardware type and writes the file at
        /// once. A hardware type outside the three cases leaves those names null and
        /// ECUHardwareType at 0, without an error.
        /// </summary>
        public ProjectFile(string targetFolder, FrameworkSettings targetFramework, string projectName)
        {
            ProjectName = projectName;

            switch (targetFramework.HardwareType)
            {
                case SdkHardware.HARDWARE_TYPE_MC:
                    VariableConfigFileNamePrefix = "MC_DEV_V";
                    VariableConfigDescriptionHeader = "Motor Control (Developer) V" + targetFramework.FrameworkUniqueId;
                    ECUHardwareType = SdkHardware.HARDWARE_TYPE_MC;
                    ReleaseNamePrefix = "Emerge_MC_V";
                    DfuTargetName = "Emerge MC";
                    break;

                case SdkHardware.HARDWARE_TYPE_BMS:
                    VariableConfigFileNamePrefix = "BMS_DEV_V";
                    VariableConfigDescriptionHeader = "BMS (Developer) V" + targetFramework.FrameworkUniqueId;
                    ECUHardwareType = SdkHardware.HARDWARE_TYPE_BMS;
                    ReleaseNamePrefix = "Emerge_BMS_V";
                    DfuTargetName = "Emerge BMS";
                    break;

                case SdkHardware.HARDWARE_TYPE_VCU:
                    VariableConfigFileNamePrefix = "VCU_DEV_V";
                    VariableConfigDescriptionHeader = "VCU (Developer) V" + targetFramework.FrameworkUniqueId;
                    ECUHardwareType = SdkHardware.HARDWARE_TYPE_VCU;
                    ReleaseNamePrefix = "Emerge_VCU_V";
                    DfuTargetName = "Emerge VCU";
                    break;
            }
            FirmwareReleaseFolderName = @"FirmwareRelease";

            TargetFrameworkUniqueId = targetFramework.FrameworkUniqueId;


            // A new project starts with no modules selected, so GetUserSelectedModules returns an
            // empty list.
            SelectedModuleNames = new string[] {};
            

            string fileName = Path.Combine(targetFolder, ProjectName + FileExtension);
            
            // Has to run before SaveToFile, which builds the target path from the two fields that
            // ChangePath sets.
            ChangePath(fileName);
            SaveToFile();
        }

        /// <summary>
        /// only loads files from disk
        /// </summary>
        private ProjectFile()
        { }

        /// <summary>
        /// Stamps the running SDK version, then writes the whole object as XML through an
        /// encrypting stream to the file at CustomerWorkspaceFolderPath and
        /// CustomerProjectFileName.
        /// </summary>
        public void SaveToFile()
        {
            SetSdkVersion();

            var cryptoScheme = CryptoModule.CryptFunctions.GetCryptoImplementation();

            // get file name
            string sdkProjectfile = Path.Combine(CustomerWorkspaceFolderPath, CustomerProjectFileName);

            // in case the file already exists, delete it
            if (File.Exists(sdkProjectfile))
            {
                // The old file is removed before writing, so if the write below fails, the
                // previous contents are gone.
                File.Delete(sdkProjectfile);
            }

            // Write crypted to disk
            using (FileStream fs = new FileStream(sdkProjectfile, FileMode.Create))
            {
                using (CryptoStream cryptoStream = new CryptoStream(fs, cryptoScheme.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    using (TextWriter writer = new StreamWriter(cryptoStream))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(ProjectFile));
                        serializer.Serialize(writer, this);
                        // Closing the writer closes the crypto stream, which writes the final
                        // encrypted block; without that the file would end short and would not
                        // decrypt.
                        writer.Close();
                    }
                }
            }
        }
        /// <summary>
        /// A missing file and any read, decrypt or XML error each throw an SdkException carrying
        /// the path; the original exception is not passed on.
        /// </summary>
        public static ProjectFile LoadFromFile(string path)
        {
            if (File.Exists(path) != true)
            {
                throw new SdkException(SdkException.ErrorTypes.FileSystemError_FileNotFoundToLoadProject, path);
            }

            ProjectFile result;

            var cryptoScheme = CryptoModule.CryptFunctions.GetCryptoImplementation();

            // Read crypted from disk
            try
            {
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    using (CryptoStream cryptoStream = new CryptoStream(fs, cryptoScheme.CreateDecryptor(), CryptoStreamMode.Read))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(ProjectFile));
                        result = (ProjectFile)serializer.Deserialize(cryptoStream);
                    }
                }
            }
            catch (Exception)
            {
                throw new SdkException(SdkException.ErrorTypes.FileSystemError_FailedToLoadProjectFile, path);
            }

            // The folder and file name come from where the file was actually read, so later saves
            // go back to that same file even if it was moved.
            result.ChangePath(path);

            return result;
        }

        /// <summary>
        /// Splits a full file path; for example, C:\w\Demo\Demo.sdkproj gives folder C:\w\Demo and
        /// name Demo.sdkproj.
        /// </summary>
        private void ChangePath(string path)
        {
            CustomerWorkspaceFolderPath = Path.GetDirectoryName(path);
            CustomerProjectFileName = Path.GetFileName(path);
        }

        /// <summary>
        /// Runs on every save, so the stored version is that of the SDK that last wrote the file.
        /// </summary>
        private void SetSdkVersion()
        {
            SdkVersion = Program.Version.ToString();
        }
    }
}
