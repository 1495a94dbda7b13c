/*
 * Turns the compiler's pre-merge hex file into the final firmware images by running srec_cat and a
 * CRC tool in a fixed sequence. CallPostBuildScript, reached through the single PostBuildScript
 * instance, builds each command line from Settings paths and the section addresses in the
 * framework settings. Each step runs through CallExternalProcess with a 5-second limit, and the
 * first failure throws an SdkException so the later steps never run. Intermediate files go into
 * the compiler folder and are named after the pre-merge hex file.
 */
using System;
using System.IO;
using System.Diagnostics;

namespace SDK
{
   
    internal class CompilerPostBuild
    {
        /// <summary>
        /// The limit is in milliseconds, so each tool run may take up to 5 seconds before it is
        /// killed.
        /// </summary>
        const int MaxProcessTime = 5000;

        /// <summary>
        /// These srec_cat command-line tokens are joined with single spaces, so their order in each
        /// array is the order of the command line.
        /// </summary>
        private const string IntelFile = @"-Intel";
        private const string BinaryFile = @"-Binary";
        private const string CropFile = @"-crop";
        /// <summary>
        /// Filling the cropped range with this value leaves the binary with no gaps between the
        /// start and end of the section.
        /// </summary>
        private const string FillFile = @"-fill 0xFF";
        private const string FileOffset = @"-offset";
        private const string FileOutput = @"-o";


        /// <summary>
        /// The constructor is protected, so callers use this single instance through
        /// PostBuildScript.
        /// </summary>
        private static CompilerPostBuild compilerPost = new CompilerPostBuild();

        internal static CompilerPostBuild PostBuildScript
        {
            get
            {
                return compilerPost;
            }
        }

        protected CompilerPostBuild()
        {           
            
        }


        /// <summary>
        /// The steps depend on each other: step two writes the _bootloader.bin file, step three
        /// runs the CRC tool on it, step four turns it into _crc.hex, and step five merges that
        /// file with the bootloader hex.
        /// </summary>
        internal void CallPostBuildScript(Settings settings)
        {
            // The file paths are quoted, as they go into the tools' command lines.
            string postBuildInputHexFile = "\"" + settings.FirmwareHexFilePathCompilerPreMerge + "\"";
            string postBuildFirmwareOutputBin = "\"" + settings.FirmwareBinFilePathCompiler + "\"";
            string postBuildBootloaderFirmwareInput = "\"" + settings.BootloaderFirmwareFilePathInput + "\"";
            string postBuildOutputHexFile = "\"" + settings.FirmwareHexFilePathCompilerPostMerge + "\"";
            string firmwareStartOfSection = settings.frameworkSettings.FirmwareStartOfSection;
            string firmwareEndOfSection = settings.frameworkSettings.FirmwareEndOfSection;
            string firmwareEndOfSectionEef = settings.frameworkSettings.FirmwareEndOfSectionEef;
            string srecPath = settings.SrecExecutablePathInput;
            string crcToolPath = settings.CrcToolExecutablePathInput;
            string Output;
            string errorOut;

            // All three inputs are checked up front, so a missing tool fails before any output
            // file is written.
            if (!File.Exists(settings.SrecExecutablePathInput) || !File.Exists(settings.CrcToolExecutablePathInput)
                || !File.Exists(settings.BootloaderFirmwareFilePathInput))
            {
                throw new SdkException(SdkException.ErrorTypes.BuildError_PostBuildToolsMissing);
            }

            // For example, a pre-merge file "Output.hex" gives "Output_crc.hex" and
            // "Output_bootloader.bin" in CompilerFolderPath.
            string newHexTempFile = Path.GetFileNameWithoutExtension(settings.FirmwareHexFilePathCompilerPreMerge);

            var crcHexFilePath = "\"" + Path.Combine(settings.CompilerFolderPath, newHexTempFile + "_crc.hex") + "\"";
            var bootloaderBinWithCrcFilePath = "\"" + Path.Combine(settings.CompilerFolderPath, newHexTempFile + "_bootloader.bin") + "\"";

            Logging.WriteToLog(Logging.LoggingMsg.Standard, "Converting hex output to binary file for eefx file generation");
            // This gives "in -Intel -crop S E -fill 0xFF S E -offset -S -o out -Binary". Prefixing
            // "-" to the start address S shifts the cropped range so it begins at offset zero in
            // the binary.
            string[] postBuildArgs = { postBuildInputHexFile, IntelFile, CropFile, firmwareStartOfSection, firmwareEndOfSection, FillFile,
                firmwareStartOfSection, firmwareEndOfSection, FileOffset, "-"+firmwareStartOfSection, FileOutput ,postBuildFirmwareOutputBin, BinaryFile};
            if (!CallExternalProcess(srecPath, string.Join(" ", postBuildArgs), out Output, out errorOut))
                throw new SdkException(SdkException.ErrorTypes.BuildError_PostBuildSrecordToolFailed, "Srec Error: " + errorOut);

            Logging.WriteToLog(Logging.LoggingMsg.Standard, "Convert hex to binary with checksum for eef file");
            // This is the same conversion as the first step but ends at the EEF end address, and
            // it writes the intermediate _bootloader.bin that the CRC and hex steps reuse.
            postBuildArgs = new string[13] { postBuildInputHexFile, IntelFile, CropFile, firmwareStartOfSection, firmwareEndOfSectionEef, FillFile,
                firmwareStartOfSection, firmwareEndOfSectionEef, FileOffset, "-"+firmwareStartOfSection, FileOutput ,bootloaderBinWithCrcFilePath,
                BinaryFile};
            if (!CallExternalProcess(srecPath, string.Join(" ", postBuildArgs), out Output, out errorOut))
                throw new SdkException(SdkException.ErrorTypes.BuildError_PostBuildSrecordToolFailed, "Srec Error: " + errorOut);

            Logging.WriteToLog(Logging.LoggingMsg.Standard, "Calculate CRC and append value to file");
            // The CRC tool only gets the binary's path; the next step reads that same path, so
            // whatever the tool leaves in the file goes into the hex.
            postBuildArgs = new string[1] { bootloaderBinWithCrcFilePath };
            if (!CallExternalProcess(crcToolPath, string.Join(" ", postBuildArgs), out Output, out errorOut))
                throw new SdkException(SdkException.ErrorTypes.BuildError_PostBuildCrcToolFailed, "CRC-Tool returned Error: " + errorOut);

            Logging.WriteToLog(Logging.LoggingMsg.Standard, "create a new hex file from binary including the filling and the checksum");
            // The binary is read back with a positive offset of the start address, so its data
            // returns to the firmware section's addresses in the Intel hex output.
            postBuildArgs = new string[7] { bootloaderBinWithCrcFilePath, BinaryFile, FileOffset, firmwareStartOfSection, FileOutput,
                crcHexFilePath, IntelFile };
            if (!CallExternalProcess(srecPath, string.Join(" ", postBuildArgs), out Output, out errorOut))
                throw new SdkException(SdkException.ErrorTypes.BuildError_PostBuildSrecordToolFailed, "Srec Error: " + errorOut);

            Logging.WriteToLog(Logging.LoggingMsg.Standard, "create a hex file with controlprogram + bootloader + firmware for EEF file");
            // srec_cat reads the bootloader firmware hex and the CRC hex as two inputs and writes
            // their combined contents to the post-merge hex file.
            postBuildArgs = new string[7] { postBuildBootloaderFirmwareInput, IntelFile, crcHexFilePath, IntelFile, FileOutput,
                postBuildOutputHexFile, IntelFile };
            if (!CallExternalProcess(srecPath, string.Join(" ", postBuildArgs), out Output, out errorOut))
                throw new SdkException(SdkException.ErrorTypes.BuildError_PostBuildSrecordToolFailed, "Srec Error: " + errorOut);
        }


        /// <summary>
        /// This works like the process runner in Compiler: true only on exit code 0 within the
        /// limit, empty outputs on a timeout, and exception text in stdErr when the process cannot
        /// run.
        /// </summary>
        private bool CallExternalProcess(string executableFilePath, string arguments, out string stdOut, out string stdErr)
        {
            bool success = false;
            int exitCode = -1;
            try
            {
                using (Process process = new Process())
                {
                    process.StartInfo.UseShellExecute = false;
                    process.StartInfo.CreateNoWindow = true;
                    process.StartInfo.RedirectStandardError = true;
                    process.StartInfo.RedirectStandardOutput = true;
                    process.StartInfo.FileName = executableFilePath;
                    process.StartInfo.Arguments = arguments;

                    process.Start();

                    var consOut = process.StandardOutput.ReadToEndAsync();
                    var consErr = process.StandardError.ReadToEndAsync();

                    // On a timeout the process is killed, and both outputs come back as empty
                    // strings.
                    success = process.WaitForExit(MaxProcessTime);
                    if (!success)
                    {
                        // Operation timed out, do not accept
                        process.Kill();
                        Logging.WriteToLog(Logging.LoggingMsg.Error, "Keil process did not finish within timeout for call:" + executableFilePath + " " + process.StartInfo.Arguments);
                        stdErr = "";
                        stdOut = "";
                        return false;
                    }

                    // The readers may still be draining the pipes when WaitForExit returns, so both
                    // are awaited before their results are read.
                    System.Threading.Tasks.Task.WaitAll(consOut, consErr);
                    if (consErr.IsCompleted && !consErr.IsFaulted)
                    {
                        stdErr = consErr.Result;
                    }
                    else
                    {
                        Logging.WriteToLog(Logging.LoggingMsg.Error, "Keil process did not return stderr for call:" + executableFilePath + " " + process.StartInfo.Arguments);
                        stdErr = "Compiler process did not return stderr. Err: " + consErr.Exception.ToString();
                    }

                    if (consOut.IsCompleted && !consOut.IsFaulted)
                    {
                        stdOut = consOut.Result;
                    }
                    else
                    {
                        Logging.WriteToLog(Logging.LoggingMsg.Error, "Keil process did not return stdOut for call:" + executableFilePath + " " + process.StartInfo.Arguments);
                        stdOut = "Compiler process did not return stdOut. Err: " + consOut.Exception.ToString();
                    }

                    exitCode = process.ExitCode;
                }
            }
            catch (Exception ex)
            {
                Logging.WriteToLog(Logging.LoggingMsg.Exeption, ex.ToString());
                stdOut = "";
                stdErr = "Process Exception: " + ex.ToString();
                return false;
            }

            // A non-zero exit code fails the step even when the process ran to the end and its
            // output was read.
            if (exitCode == 0)
                return true;

            return false;
        }
    }
}
