/*
 * Builds firmware from the sample framework with the tools in the stubs folder. The constructor
 * installs the framework and Keil path before each test. The first test copies the sample sources
 * into the project input folder and configures ModuleManager. PrepareBuild then produces
 * CompilerBuildSettings, which flow through the Keil build, map parsing, the post-build script and
 * the bootloader file generator. The second test shows that a missing argument file raises
 * SdkException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SDK.BuildUtilities;
using Xunit;

namespace SDK.Tests
{
    public class ToolchainTests
    {
        /// <summary>
        /// Install replaces Program.settings with a new Settings each time, so no project state
        /// carries over between tests.
        /// </summary>
        public ToolchainTests()
        {
            TestFramework.Install();
        }

        [Fact]
        public void KeilBuildPostBuildAndDfuToolMakeTheFirmwareFiles()
        {
            TestFramework.CreateProject();
            Settings settings = Program.settings;
            // The build folder lies in the user's temp folder, whose path may hold a space.
            settings.buildSettings.SdkBuildFolderName = "SDK Build";
            // Only the first module is selected, and its SpeedControl template is copied in below.
            settings.SetUserSelectedModules(settings.frameworkSettings.sdkModules.Take(1).ToList());
            string sample = Path.Combine(TestServer.RepositoryRoot, "stubs", "framework", "SampleMC");
            // Removes any build folder left from an earlier run, so stale outputs cannot satisfy
            // the file checks.
            if (Directory.Exists(settings.SdkBuildFolderPath))
                Directory.Delete(settings.SdkBuildFolderPath, true);
            // The Version folder and the SpeedControl template go in first. Default's own files
            // and its Objects folder follow.
            Program.DirectoryCopy(Path.Combine(sample, "Default", "Version"), Path.Combine(settings.InputFolderPath, "Version"), true, true);
            Program.DirectoryCopy(Path.Combine(sample, "UserTemplate", "SpeedControl"), Path.Combine(settings.InputFolderPath, "SpeedControl"), true, true);
            Program.DirectoryCopy(Path.Combine(sample, "Default"), settings.InputFolderPath, false, true);
            Program.DirectoryCopy(Path.Combine(sample, "Default", "Objects"), settings.ObjectsFolderPathInput, false, true);

            ModuleManager manager = ModuleManager.Manager;
            Assert.True(manager.SetKeilPath(TestFramework.KeilPath));
            manager.LinkerScriptPath = settings.LinkerScriptFilePathInput;
            manager.TargetFolderPath = settings.CompilerFolderPath;
            manager.TargetFileName = settings.buildSettings.FirmwareHexFileNamePreMerge;
            manager.ObjectsFolderPath = settings.ObjectsFolderPathInput;
            manager.InputFolderPath = settings.InputFolderPath;
            manager.MapFilePath = settings.MapFilePathCompiler;
            manager.HardwareType = settings.frameworkSettings.HardwareType;
            CompilerBuildSettings buildSettings;
            // Builds the compiler settings after the manager's paths are set. HexFilePath is then
            // pointed at the pre-merge path that the build writes.
            manager.PrepareBuild(settings, out buildSettings);
            buildSettings.HexFilePath = settings.FirmwareHexFilePathCompilerPreMerge;

            // KeilCompiler takes its own Keil path, separate from the one given to ModuleManager.
            Assert.True(Compiler.KeilCompiler.SetKeilPath(TestFramework.KeilPath));
            Compiler.KeilCompiler.BuildProject(buildSettings);
            Assert.True(File.Exists(buildSettings.AxfFilePath));
            // The hex output must begin with an Intel HEX extended linear address record.
            Assert.StartsWith(":02000004", File.ReadAllText(buildSettings.HexFilePath));
            List<MapFileVariable> map = MapFileClass.GetAllVariablesFromMapFile(settings.MapFilePathCompiler);
            Assert.StartsWith("0x2000", map.Single(x => x.Name == "SpeedControl_Setpoint").Address);
            Assert.Contains(map, x => x.Name == "MC_MotorSpeed");

            // The post-build utilities are decrypted into the input folder before the script that
            // uses them runs.
            CryptoModule.CryptFunctions.DirectoryCopyDecrypt(settings.PostBuildUtilitiesFolderPathOrigin, settings.PostBuildUtilitiesFolderPathInput, true);
            CompilerPostBuild.PostBuildScript.CallPostBuildScript(settings);
            byte[] image = File.ReadAllBytes(settings.FirmwareBinFilePathCompiler);
            Assert.Equal(0x1000, image.Length);
            Assert.Equal(0xFF, image.Last());
            string merged = File.ReadAllText(settings.FirmwareHexFilePathCompilerPostMerge);
            Assert.Contains(":020000040800F2", merged);
            Assert.Contains(":020000040802F0", merged);

            string version = Path.Combine(settings.CompilerFolderPath, "version.c");
            // The generator reads the release value by the variable name passed below. Prefix
            // "Emerge_MC_V" plus 100002001 gives the expected file name Emerge_MC_V100002001.eef.
            File.WriteAllText(version, "UInt32 PROD_M_BSW_Ver_Release =100002001;\n");
            string output = TestPaths.NewTempFolder();
            Assert.True(BootloaderFileClass.GenerateEefFile(settings.CompilerFolderPath, "Emerge MC", settings.FirmwareHexFilePathCompilerPostMerge, "Emerge_MC_V", version, "PROD_M_BSW_Ver_Release", output));
            Assert.True(File.Exists(Path.Combine(output, "Emerge_MC_V100002001.eef")));
        }

        [Fact]
        public void MissingCompilerArgumentFileStopsTheBuild()
        {
            Assert.True(Compiler.KeilCompiler.SetKeilPath(TestFramework.KeilPath));
            // The only setting given is one argument file in a new, empty folder, so the file
            // cannot exist.
            CompilerBuildSettings buildSettings = new CompilerBuildSettings { CompilerArgumentFiles = new List<string> { Path.Combine(TestPaths.NewTempFolder(), "main.__i") } };
            SdkException error = Assert.Throws<SdkException>(() => Compiler.KeilCompiler.BuildProject(buildSettings));
            // The error type is compared by its enum name as a string.
            Assert.Equal(SdkException.ErrorTypes.BuildError_CompilerArgumentFileNotFound.ToString(), error.ErrorType);
        }
    }
}
