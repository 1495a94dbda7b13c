/*
 * Each test begins with a fresh server, a licence record for this device and a passing InitModule,
 * so the jobs run as a licensed session. Dispose turns usage reporting off again and stops the
 * server. The update test waits for the DownloadCompleted event by pumping the message loop. The
 * error test sends one report with reporting off and one with it on, then reads back the uploaded,
 * encrypted log. The information test calls the main window's ShowInformation by name and reads
 * its text box.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using RestApi;
using RestApi.TableDefinition;
using SDK.GUI;
using UserDataManagement;
using Xunit;

namespace SDK.Tests
{
    /// <summary>
    /// The jobs of a licensed session: update, error reporting with the session log, information.
    /// </summary>
    public class SessionTests : IDisposable
    {
        /// <summary>
        /// The error report test expects the licence id filed here, and the information text
        /// expects the user name filed here.
        /// </summary>
        public SessionTests()
        {
            TestServer.StartFresh();
            TestServer.AcceptThisDevice("SDK-LIC-0001");
            UserData.LicenseResponse response;
            Assert.True(UserData.Data.InitModule(Program.MinReqSessionSetupVersion, Program.Version, UserData.SoftwareType.SDK, Path.Combine(TestPaths.NewTempFolder(), "Session_Setup.xml"), out response));
        }

        public void Dispose()
        {
            // The setting stays in memory for the test process, so it is reset here to keep the
            // error test's opt-in from reaching later tests.
            Properties.Settings.Default.ReportUsageStatistics = false;
            TestServer.Stop();
        }

        [Fact]
        public void NewerSdkReleaseIsOfferedAndDownloaded()
        {
            ToolUpdate update = new ToolUpdate(UserData.Data);
            bool force;
            string notes;
            // The notes begin with the offered version and its release date. A force value of
            // false means the update is not mandatory.
            Assert.True(update.UpdateAvailable(out force, out notes));
            Assert.False(force);
            Assert.StartsWith("V1.1.0 (2026-12-01):", notes);

            UpdateResult result = null;
            update.DownloadCompleted += e => result = e;
            // Clears the last result, starts the download, then waits up to 400 × 25 ms, about 10
            // s, for the event. It returns null if no event arrives in that time.
            Func<UpdateResult> download = () =>
            {
                result = null;
                Assert.True(update.StartDownloadAsync());
                for (int i = 0; i < 400 && result == null; i++)
                {
                    // Handles pending Windows messages so that anything posted through the message
                    // loop can run while the thread waits.
                    Application.DoEvents();
                    Thread.Sleep(25);
                }
                return result;
            };
            Assert.True(download().Finished);
            string releaseInfo = Path.Combine(result.DownloadFolderPath, "ReleaseInfo.txt");
            Assert.True(File.Exists(releaseInfo));
            // The download lands in a folder named after the offered version, under Updates.
            Assert.EndsWith(Path.Combine("Updates", "1.1.0"), result.DownloadFolderPath);

            // A file that can't be written ends the download unfinished.
            File.Delete(releaseInfo);
            // A directory at the file's path makes writing ReleaseInfo.txt fail. The finally block
            // removes it even when the assertion fails.
            Directory.CreateDirectory(releaseInfo);
            try
            {
                Assert.False(download().Finished);
            }
            finally
            {
                Directory.Delete(releaseInfo);
            }
        }

        [Fact]
        public void ErrorsAreReportedWithTheSessionLogOnlyWhenAllowed()
        {
            string unused;
            Logging.CreateNewLogFile(out unused);
            Logging.WriteToLog(Logging.LoggingMsg.Standard, "session line before the error");
            // Log files are named by the second; the report starts the next one.
            Thread.Sleep(1100);

            // Reporting is still off here, so this report must not be filed. The Single call below
            // proves that only the second one reached the server.
            ErrorReporting.ReportError(new SdkException(SdkException.ErrorTypes.BuildError_CleanFailed, "detail"));
            Properties.Settings.Default.ReportUsageStatistics = true;
            ErrorReporting.ReportError(new SdkException(SdkException.ErrorTypes.BuildError_CompilerRunFailed, "detail"));
            string logs = Path.Combine(TestServer.DataFolder, "public", "Uploads", "SDK_ErrorReport_Logs");
            // Waits up to 200 × 25 ms, about 5 s, until the upload folder exists and the
            // background report task has ended.
            for (int i = 0; i < 200 && (!Directory.Exists(logs) || ErrorReporting.ReportTaskIsRunning); i++)
                Thread.Sleep(25);
            Logging.CloseLogFile();

            SDKErrorReporting report = RestDataProvider.Client.Get<SDKErrorReporting>().Single();
            Assert.Equal(SdkException.ErrorTypes.BuildError_CompilerRunFailed.ToString(), report.ErrorType);
            Assert.Equal("SDK-LIC-0001", report.SdkLicenseId);
            // The log is stored as LogFileId plus ".etlog" in encrypted form. Decrypting it shows
            // it holds the line written before the error.
            string log = Path.Combine(logs, report.LogFileId + ".etlog");
            Assert.Contains("session line before the error", CryptoModule.CryptFunctions.DecryptEtLogFile(log));
        }

        [Fact]
        public void InformationShowsVersionLicenceAndFramework()
        {
            // Installs the sample framework and loads a project, so the information text has a
            // framework name and release notes to show.
            TestFramework.Install();
            TestFramework.CreateProject();
            using (Mainform form = new Mainform())
            {
                DialogDismisser.Invoke(form, "ShowInformation");
                string text = DialogDismisser.Field<TextBox>(form, "textBoxInformation").Text;
                Assert.Contains("SDK version: " + Program.Version, text);
                // The name comes from the UserName of the record that AcceptThisDevice filed in
                // the constructor.
                Assert.Contains("Licensed to: Jane", text);
                Assert.Contains("Framework: MC Sample Motor Control V1.0.0", text);
                Assert.Contains("1.0.0: first release of the sample framework", text);
            }
        }
    }
}
