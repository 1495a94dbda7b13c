/*
 * Runs the application. Main first records whether another copy of the same executable is running,
 * opens the log and migrates user settings once after an upgrade. It then sets the REST client's
 * authorization, builds the shared Settings and runs the main form until it closes. Any exception
 * that escapes the message loop is reported and shown by its type name, and the log is closed in
 * every case. DirectoryCopy and ShowSubform are helpers that other code calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace SDK
{
    static class Program
    {
        internal static Version Version = Assembly.GetExecutingAssembly().GetName().Version;

        internal static Version MinReqSessionSetupVersion = new Version(30, 0);

        internal static string sessionSetupPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Session_Setup.xml");

        internal static Settings settings = null;

        internal static bool MultiInstanceRunning = false;

        [STAThread]
        static int Main(string[] args)
        {
            // The count includes this process, so a result above one means at least one other
            // process with the same executable name is running.
            string programName = Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location);
            MultiInstanceRunning = Process.GetProcesses().Count(x => RunsProgram(x, programName)) > 1;

            string logErrMsg;

            Logging.CreateNewLogFile(out logErrMsg);

            // Upgrade copies earlier user settings, and clearing and saving the flag makes later
            // starts skip this step.
            if (SDK.Properties.Settings.Default.UpdateRequired)
            {
                SDK.Properties.Settings.Default.Upgrade();
                SDK.Properties.Settings.Default.UpdateRequired = false;
                SDK.Properties.Settings.Default.Save();
            }

            RestApi.RestDataProvider.Client.SetAuthorization("Basic <BASE64_CREDENTIALS>");

            settings = new Settings();

            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new GUI.Mainform());
            }
            catch (Exception exc)
            {
                ErrorReporting.ReportError(exc);
                GUI.SdkMessageBox.Show("Error: " + exc.GetType().Name, "Error in SDK");
            }
            finally
            {
                Logging.CloseLogFile();
            }

            return 0;
        }

        /// <summary>
        /// Mono names the other processes it runs after itself, so a copy of this program that
        /// Mono runs is found by the program file on its command line (/proc/&lt;id&gt;/cmdline).
        /// </summary>
        private static bool RunsProgram(Process process, string programName)
        {
            try
            {
                string commandLine = "/proc/" + process.Id + "/cmdline";
                return process.ProcessName == programName || (process.ProcessName.StartsWith("mono") && File.Exists(commandLine)
                    && File.ReadAllText(commandLine).Split('\0').Any(x => Path.GetFileName(x) == programName + ".exe"));
            }
            catch (Exception)
            {
                return false;
            }
        }

        internal static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs, bool overwriteFiles)
        {
            var dir = new DirectoryInfo(sourceDirName);
            if (!dir.Exists)
            {
                throw new SdkException(SdkException.ErrorTypes.FileSystemError_DirectoryNotFoundToCopy, sourceDirName);
            }
            // The subfolder list is taken before the destination is created, so a destination
            // inside the source is not copied into itself.
            DirectoryInfo[] subDirs = dir.GetDirectories();
            Directory.CreateDirectory(destDirName);
            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                string tempPath = Path.Combine(destDirName, file.Name);
                // When overwriteFiles is false, an existing target file makes CopyTo throw, which
                // stops the copy part way through.
                file.CopyTo(tempPath, overwriteFiles);
            }

            if (copySubDirs)
            {
                foreach (DirectoryInfo subdir in subDirs)
                {
                    string tempPath = Path.Combine(destDirName, subdir.Name);
                    DirectoryCopy(subdir.FullName, tempPath, copySubDirs, overwriteFiles);
                }
            }
        }

        /// <summary>
        /// The caller is hidden while subForm runs modally at the caller's size, then takes the
        /// subform's final size and position.
        /// </summary>
        internal static DialogResult ShowSubform(Form currentForm, Form subForm)
        {
            currentForm.Hide();
            subForm.Size = currentForm.Size;

            DialogResult result = subForm.ShowDialog(currentForm);

            currentForm.Size = subForm.Size;
            currentForm.Location = subForm.Location;
            currentForm.Show();

            return result;
        }
    }


}
