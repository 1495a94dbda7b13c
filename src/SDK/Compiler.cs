/*
 * Runs the ARM toolchain (armcc, armlink, fromelf) as child processes to turn compiler and linker
 * argument files into a hex image. Callers reach one shared instance through KeilCompiler, and
 * SetKeilPath must succeed before BuildProject; until then the executable paths stay empty and
 * each tool call throws. BuildProject compiles every argument file, then links, then converts the
 * linked output, and stops with an SdkException at the first step that fails. Each step goes
 * through CallExternalProcess, which captures stdout and stderr, applies a timeout and reports
 * success only on exit code zero.
 */
using System;
using System.IO;
using System.Diagnostics;

namespace SDK
{
   
    internal class Compiler
    {
        /// <summary>
        /// Each tool call gets 20 seconds; a call still running after that is killed and counts as
        /// failed.
        /// </summary>
        const int MaxProcessTime_ms = 20000;
        /// <summary>
        /// IsKeilPathValid accepts the folder when the text after "VERSION=" in the ini file
        /// contains this string anywhere.
        /// </summary>
        const string RequiredKeilVersion = "4.70";

        /// <summary>
        /// These relative paths are joined to the toolchain root; SetKeilPath checks that all three
        /// exist.
        /// </summary>
        private const string CompilerSubDir = "ARM/ARMCC/bin/armcc.exe";
        private const string LinkerSubDir = "ARM/ARMCC/bin/armlink.exe";
        private const string BuilderSubDir = "ARM/ARMCC/bin/fromelf.exe";

        const string IniFileName = "TOOLS.INI"; 
        

        /// <summary>
        /// An empty string means "not set"; CallCompiler, CallLinker and CallHexBuilder throw when
        /// their path is empty.
        /// </summary>
        private string KeilPath;
        private String CompilerExecutablePath;
        private String LinkerExecutablePath;
        private String BuilderExecutablePath;

        /// <summary>
        /// The constructor is protected, so this eagerly created instance is the one all callers
        /// share, along with its path state.
        /// </summary>
        private static Compiler compiler = new Compiler();

        internal static Compiler KeilCompiler
        {
            get
            {
                return compiler;
            }
        }

        protected Compiler()
        {
            KeilPath = "";
            CompilerExecutablePath = "";
            LinkerExecutablePath = "";
            BuilderExecutablePath = "";
        }

        /// <summary>
        /// Either all four paths are set or, when validation or a file check fails, the call
        /// returns false. IsKeilPathValid only checks the compiler, so the linker and fromelf are
        /// checked here, and if either is missing every field is reset to empty.
        /// </summary>
        internal bool SetKeilPath(string path)
        {
            if (!IsKeilPathValid(path))
                return false;

            KeilPath = path;
            CompilerExecutablePath = Path.Combine(path, CompilerSubDir);
            LinkerExecutablePath = Path.Combine(path, LinkerSubDir);
            BuilderExecutablePath = Path.Combine(path, BuilderSubDir);

            if (!File.Exists(CompilerExecutablePath) || !File.Exists(LinkerExecutablePath) || !File.Exists(BuilderExecutablePath))
            {
                KeilPath = "";
                CompilerExecutablePath = "";
                LinkerExecutablePath = "";
                BuilderExecutablePath = "";
                Logging.WriteToLog(Logging.LoggingMsg.Error, "Error setting path variables for keil path: " + path);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The checks run in order: folder exists, compiler exe exists, TOOLS.INI exists and has a
        /// "VERSION=" line, and the version matches. Only a version mismatch is logged; every other
        /// failure, including an exception while reading the ini, returns false silently.
        /// </summary>
        internal static bool IsKeilPathValid(string path)
        {
            if (!Directory.Exists(path))
                return false;

            string exeOfInterest;
            exeOfInterest = Path.Combine(path, CompilerSubDir);
            

            if (!File.Exists(exeOfInterest))
                return false;

            string iniPath = Path.Combine(path, IniFileName);
            string versionString = ""; 

            if (!File.Exists(iniPath))
                return false;
            try
            {
                string[] fileLines = File.ReadAllLines(iniPath);
                // Array.Find returns the first line that starts with "VERSION=", or null when
                // there is none.
                versionString = Array.Find<string>(fileLines, (x) => x.StartsWith("VERSION="));
                
                // "VERSION=" is 8 characters, so a length of 8 or less means there is no value
                // after it.
                if(versionString == null || versionString.Length <= 8)
                    return false;
            }
            catch (Exception)
            {
                return false;
            }

            // For example, the line "VERSION=V4.70a" gives "V4.70a", which contains "4.70" and
            // passes.
            string versionSubStr = versionString.Substring(8);

            if (!versionSubStr.Contains(RequiredKeilVersion))
            {
                Logging.WriteToLog(Logging.LoggingMsg.Error,
                    "Detected Keil folder with wrong version: detected:" + versionSubStr
                    + " Required:" + RequiredKeilVersion);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The compile, link and hex steps run strictly in this order, because each one reads the
        /// files the one before it wrote. Any failing step throws with the tool's stderr text, and
        /// the later steps never run.
        /// </summary>
        internal void BuildProject(CompilerBuildSettings buildSettings)
        {

            string output;

            foreach (string compilerArgFile in buildSettings.CompilerArgumentFiles)
            {
                if (!CallCompiler(compilerArgFile, out output))
                {
                    Logging.WriteToLog(Logging.LoggingMsg.Error, "Compiler Error: " + output);
                    throw new SdkException(SdkException.ErrorTypes.BuildError_CompilerRunFailed, output);
                }

                // The output here is the tool's stderr, because stdout is dropped in CallCompiler.
                // A successful run can still print here, so the text is logged as a warning if it
                // contains "warning" in any letter case, and as info otherwise.
                if (output.Length != 0)
                {
                    if (output.ToLower().Contains("warning"))
                    {
                        Logging.WriteToLog(Logging.LoggingMsg.Warning, "Compiler Warning: " + output);
                    }
                    else
                    {
                        Logging.WriteToLog(Logging.LoggingMsg.Standard, "Compiler Info: " + output);
                    }
                    
                }

            }

            output = "";
            if (!CallLinker(buildSettings.LinkerArgumentFile, out output))
            {
                Logging.WriteToLog(Logging.LoggingMsg.Error, "Linker Error: " + output);
                throw new SdkException(SdkException.ErrorTypes.BuildError_LinkerExecutionFailed, output);
            }

            if (output.Length != 0)
            {
                if (output.ToLower().Contains("warning"))
                {
                    Logging.WriteToLog(Logging.LoggingMsg.Warning, "Linker Warning: " + output);
                }
                else
                {
                    Logging.WriteToLog(Logging.LoggingMsg.Standard, "Linker Info: " + output);
                }

            }

            output = "";
            // The linker's .axf output is the input here, so the link must have succeeded first.
            if (!CallHexBuilder(buildSettings.AxfFilePath, buildSettings.HexFilePath, out output))
            {
                Logging.WriteToLog(Logging.LoggingMsg.Error, "HexBuilder Error: " + output);
                throw new SdkException(SdkException.ErrorTypes.BuildError_HexBuilderRunFailed, output);
            }

            // Any stderr text from a successful hex conversion is logged as a warning, with no
            // check of its content.
            if (output.Length != 0)
                Logging.WriteToLog(Logging.LoggingMsg.Warning, "HexBuilder Warning: " + output);
        }

        private bool CallCompiler(string compilerArgumentFile, out string compilerErr)
        {

            // The --via option makes armcc read its options from the file; the path is quoted so
            // spaces in it survive.
            string argString = @"--via " + "\"" + compilerArgumentFile + "\"";

            // A missing argument file or an unset compiler path throws here, instead of returning
            // false like a failed compile.
            if (!File.Exists(compilerArgumentFile))
                throw new SdkException(SdkException.ErrorTypes.BuildError_CompilerArgumentFileNotFound, compilerArgumentFile);

            if (CompilerExecutablePath == "")
                throw new SdkException(SdkException.ErrorTypes.BuildError_CompilerPathNotSet);

            string compilerOut;

            return CallExternalProcess(CompilerExecutablePath, argString, out compilerOut, out compilerErr);
        }

        private bool CallLinker(string linkerArgumentFile, out string linkerErrOut)
        {

            string argString = @"--via " + "\"" + linkerArgumentFile + "\"";

            if (!File.Exists(linkerArgumentFile))
                throw new SdkException(SdkException.ErrorTypes.BuildError_LinkerArgumentFileNotFound, linkerArgumentFile);

            if (LinkerExecutablePath == "")
                throw new SdkException(SdkException.ErrorTypes.BuildError_LinkerPathNotSet);

            string linkerOut;

            return CallExternalProcess(LinkerExecutablePath, argString, out linkerOut, out linkerErrOut);
        }

        private bool CallHexBuilder(string inputFile, string outputFile, out string builderErrOutput)
        {

            // fromelf's --i32combined writes all load regions of the input into a single Intel Hex
            // file at outputFile.
            String argString = "\"" + inputFile + "\"" + " --i32combined" + " --output " + "\"" + outputFile + "\"";

            if (!File.Exists(inputFile))
                throw new SdkException(SdkException.ErrorTypes.BuildError_HexBuilderInputFileNotFound, inputFile);

            if (BuilderExecutablePath == "")
                throw new SdkException(SdkException.ErrorTypes.BuildError_HexBuilderPathNotSet);

            string builderOut;

            return CallExternalProcess(BuilderExecutablePath, argString, out builderOut, out builderErrOutput);
        }

        /// <summary>
        /// Returns true only when the process exits within the timeout with exit code 0. On a
        /// timeout both outputs are empty strings. An exception, such as a failure to start, is
        /// logged and returned as false, with the exception text in stdErr.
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
                    // Both pipes start draining before WaitForExit, so a child that fills a pipe
                    // buffer cannot block while the parent waits for it to exit.
                    var consOut = process.StandardOutput.ReadToEndAsync();
                    var consErr = process.StandardError.ReadToEndAsync();

                    success = process.WaitForExit(MaxProcessTime_ms);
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

                    // ExitCode is read inside the using block, while the Process object is still
                    // usable.
                    exitCode = process.ExitCode;
                }
            }
            catch(Exception ex)
            {
                Logging.WriteToLog(Logging.LoggingMsg.Exeption, ex.ToString());
                stdOut = "";
                stdErr = "Process Exception: " + ex.ToString();
                return false;
            }

            if(exitCode == 0)
                return true;

            return false;
        }
    }
}
