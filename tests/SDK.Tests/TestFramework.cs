using System;
using System.IO;
using System.Linq;

namespace SDK.Tests
{
    /// <summary>
    /// Lays out what the start command puts beside SDK.exe: the sample framework installed into
    /// Firmware/, the stand-in Externals/, and the stand-in Keil folder as the Keil path.
    /// </summary>
    internal static class TestFramework
    {
        internal static string KeilPath { get { return Path.Combine(TestServer.RepositoryRoot, "stubs", "Keil"); } }

        internal static void Install()
        {
            string sdkFolder = AppDomain.CurrentDomain.BaseDirectory;
            FrameworkInstaller.Installer.Install(Path.Combine(TestServer.RepositoryRoot, "stubs", "framework", "SampleMC"), Path.Combine(sdkFolder, "Firmware"));
            string externals = Path.Combine(TestServer.RepositoryRoot, "stubs", "Externals");
            foreach (string file in Directory.GetFiles(externals, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(sdkFolder, "Externals", file.Substring(externals.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy, true);
            }
            Properties.Settings.Default.KeilCompilerPath = KeilPath;
            Program.settings = new Settings();
        }

        /// <summary>
        /// A new project for the sample framework in a new folder, loaded into Program.settings.
        /// </summary>
        internal static string CreateProject()
        {
            string folder = TestPaths.NewTempFolder();
            Program.settings.CreateAndLoadProject(folder, "Demo", Program.settings.AvailableFirmwareFrameworks.Single());
            return Path.Combine(folder, "Demo");
        }

        /// <summary>
        /// A new project with the first module selected and its template copied into the project,
        /// as the main window's Apply does.
        /// </summary>
        internal static string CreateProjectWithSpeedControl()
        {
            string project = CreateProject();
            SdkModule speedControl = Program.settings.frameworkSettings.sdkModules.First();
            Program.settings.SetUserSelectedModules(new[] { speedControl }.ToList());
            CryptoModule.CryptFunctions.DirectoryCopyDecrypt(Program.settings.GetModulePathOrigin(speedControl), Program.settings.GetModulePathCustomer(speedControl), true);
            return project;
        }
    }
}
