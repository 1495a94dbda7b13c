/*
 * Runs full builds through the BuildManager's background worker against a freshly started test
 * server and an installed test framework. xUnit creates a new instance for each test, so the
 * constructor sets up licence data anew every time and Dispose stops the server. Build subscribes
 * to the worker's completion, starts the build and pumps window messages until it finishes, then
 * hands back the completion arguments; Describe turns an error into a readable assertion message.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using RestApi;
using RestApi.TableDefinition;
using UserDataManagement;
using Xunit;

namespace SDK.Tests
{
    public class BuildTests : IDisposable
    {
        public BuildTests()
        {
            // The device licence must be accepted and the user data module set up before a build
            // can run.
            TestServer.StartFresh();
            TestServer.AcceptThisDevice("SDK-LIC-0002");
            UserData.LicenseResponse response;
            Assert.True(UserData.Data.InitModule(Program.MinReqSessionSetupVersion, Program.Version, UserData.SoftwareType.SDK, Path.Combine(TestPaths.NewTempFolder(), "Session_Setup.xml"), out response));
            TestFramework.Install();
        }

        public void Dispose()
        {
            TestServer.Stop();
        }

        [Fact]
        public void ReleaseBuildCreatesNumbersAndUploadsTheFirmware()
        {
            string project = TestFramework.CreateProjectWithSpeedControl();

            RunWorkerCompletedEventArgs result = Build();
            Assert.True(result.Error == null, Describe(result.Error));
            // The first release build of this project is expected in the folder
            // FirmwareRelease/100002001, and that folder is the worker's result.
            string release = Path.Combine(project, "FirmwareRelease", "100002001");
            Assert.Equal(release, result.Result);
            string[] files = Directory.GetFiles(release).Select(Path.GetFileName).OrderBy(x => x).ToArray();
            Assert.Equal(new[] { "Emerge_MC_V100002001.eef", "Emerge_MC_V100002001.xml", "VARIABLES_CONFIG_MC_Customer_V100002001.xml", "VARIABLES_CONFIG_MC_DEV_V100002001.xml" }, files);

            // The build uploads the sealed eefx image to the server build folder and the
            // description XML to the software releases.
            Assert.Contains("public/BuildFolder/100002001/Emerge_MC_V100002001.eefx", RestHelperFunc.GetListOfDirectoryFiles<FileSdkBuildFolder>(""));
            Assert.Contains("public/SoftwareReleases/XML/SDK/Emerge_MC_V100002001.xml", RestHelperFunc.GetListOfAllSoftwareDescriptionFiles());
            // The server record of the build stores the unique id of the user who made it.
            Assert.Equal(UserData.Data.UniqueUserId.ToString(), RestDataProvider.Client.GetFromDatabase<SDKBuilds>("100002001").BuildFromUniqueUserId);

            result = Build();
            Assert.True(result.Error == null, Describe(result.Error));
            // A second build takes the next number, 100002002.
            Assert.True(Directory.Exists(Path.Combine(project, "FirmwareRelease", "100002002")));
        }

        [Fact]
        public void DuplicateModuleVariableStopsThePostBuild()
        {
            string project = TestFramework.CreateProjectWithSpeedControl();
            string variables = Path.Combine(project, "SpeedControl", "SpeedControl_Variables.xml");
            // Renames a module variable to MC_MotorSpeed so that two variables share one name.
            File.WriteAllText(variables, File.ReadAllText(variables).Replace("\"SpeedControl_Gain\"", "\"MC_MotorSpeed\""));

            SdkException error = Assert.IsType<SdkException>(Build().Error);
            Assert.Equal(SdkException.ErrorTypes.PostBuildError_VariableDuplicateError.ToString(), error.ErrorType);
            Assert.Contains("MC_MotorSpeed", error.ErrorExplicit);
        }

        [Fact]
        public void CancelStopsARunningBuild()
        {
            string project = TestFramework.CreateProject();
            // Cancels at the first progress report, so the build stops early.
            ProgressChangedEventHandler cancel = (s, e) => BuildManager.Manager.CancelBuildProcess();
            BuildManager.Manager.BuildProcessWorker.ProgressChanged += cancel;
            RunWorkerCompletedEventArgs result = Build();
            // The handler is removed because the worker belongs to the shared singleton and would
            // otherwise cancel later builds.
            BuildManager.Manager.BuildProcessWorker.ProgressChanged -= cancel;
            Assert.True(result.Cancelled);
            // A cancelled build leaves no release folder behind.
            Assert.False(Directory.Exists(Path.Combine(project, "FirmwareRelease")));
        }

        internal static string Describe(Exception error)
        {
            SdkException sdkError = error as SdkException;
            // Returns "type: detail" for an SdkException, the full text for any other exception,
            // and null when there was no error.
            return sdkError == null ? error?.ToString() : sdkError.ErrorType + ": " + sdkError.ErrorExplicit;
        }

        internal static RunWorkerCompletedEventArgs Build()
        {
            RunWorkerCompletedEventArgs completed = null;
            ManualResetEventSlim done = new ManualResetEventSlim();
            // Keeps the completion arguments and signals the wait loop.
            RunWorkerCompletedEventHandler handler = (s, e) => { completed = e; done.Set(); };
            BuildManager.Manager.BuildProcessWorker.RunWorkerCompleted += handler;
            BuildManager.Manager.StartBuildProcess(Program.settings);
            // The worker reports to the thread that started it, as to the main window's thread,
            // so its messages are pumped while the test waits.
            DateTime end = DateTime.Now.AddMinutes(3);
            while (!done.IsSet && DateTime.Now < end)
            {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(20);
            }
            // Fails the test if the build does not finish within three minutes.
            Assert.True(done.IsSet);
            // Removes the handler from the shared worker so later builds do not write into this
            // call's locals.
            BuildManager.Manager.BuildProcessWorker.RunWorkerCompleted -= handler;
            return completed;
        }
    }
}
