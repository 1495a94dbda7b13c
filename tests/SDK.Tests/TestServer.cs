/*
 * Starts the server under mono with the port, a seed folder and a new data folder. It then polls
 * until the server answers and resets UserData's private last-check time by reflection. The
 * assembly attribute turns off parallel tests, because every test shares this one process and the
 * static UserData state.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using UserDataManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SDK.Tests
{
    /// <summary>
    /// Runs the REST stand-in (stubs/RestServer) at the address of the tests' App.config, each
    /// start with a fresh data folder made from the seed.
    /// </summary>
    internal static class TestServer
    {
        /// <summary>
        /// Holds the single running server process, or null when none is running.
        /// </summary>
        private static Process server;

        internal static string RepositoryRoot
        {
            get
            {
                string folder = AppDomain.CurrentDomain.BaseDirectory;
                // Walks up the parent folders from the test binaries until it finds one that holds
                // "stubs".
                while (!Directory.Exists(Path.Combine(folder, "stubs")))
                    folder = Path.GetDirectoryName(folder);
                return folder;
            }
        }

        /// <summary>
        /// Set to a new temp folder on each StartFresh. The outbox and uploaded files live under
        /// it.
        /// </summary>
        internal static string DataFolder { get; private set; }

        internal static string Outbox { get { return Path.Combine(DataFolder, "outbox"); } }

        /// <summary>
        /// Starts the stand-in anew on fresh data and forgets any licence check of an earlier test.
        /// </summary>
        internal static void StartFresh()
        {
            Stop();
            // Only the port of the configured base address is passed to the server, so host and
            // path must match what it serves.
            Uri address = new Uri(ConfigurationManager.AppSettings["RestApiBaseAddress"]);
            DataFolder = TestPaths.NewTempFolder();
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RestServer.exe");
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + exe + "\" " + address.Port + " \"" + Path.Combine(RepositoryRoot, "stubs", "RestServer", "seed") + "\" \"" + DataFolder + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            server = Process.Start(start);
            // An empty handler plus BeginOutputReadLine drains the redirected stdout, so the child
            // process cannot block on a full pipe.
            server.OutputDataReceived += (s, e) => { };
            server.BeginOutputReadLine();

            using (HttpClient client = new HttpClient())
            {
                // Polls up to 100 times at 100 ms, about 10 s. Connection failures surface as
                // AggregateException from .Result and are ignored. If the server never answers,
                // the loop ends without an error.
                for (int i = 0; i < 100; i++)
                {
                    try
                    {
                        if (client.GetAsync(new Uri(address, "database/Emerge/SDK_BUILDS")).Result.IsSuccessStatusCode)
                            break;
                    }
                    catch (AggregateException)
                    {
                    }
                    Thread.Sleep(100);
                }
            }
            // The private field is found by its exact name. If it is renamed, GetField returns
            // null and SetValue throws.
            typeof(UserData).GetField("LastValidLicenseCheck", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(UserData.Data, DateTime.MinValue);
        }

        /// <summary>
        /// Files the accepted licence record of this device, as the vendor does by hand.
        /// </summary>
        internal static void AcceptThisDevice(string sdkLicenseId)
        {
            // The refresh date is set to yesterday and the user id is "20001". The project tests
            // use these values, for example in the build record's BuildFromUniqueUserId.
            Assert.True(RestApi.RestDataProvider.Client.Post(new RestApi.TableDefinition.SessionSetup
            {
                UniqueDeviceId = UserData.GetUniqueDeviceId(),
                UniqueUserId = "20001",
                SdkLicenseId = sdkLicenseId,
                SessionSetupVersion = "30.0",
                ActualLicenseStatus = "active",
                IsActiveLicense = "1",
                LicenseValidUntil = "2099-12-31",
                LastLicenseRefresh = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd"),
                ProjectPermission = "3-1-2-3",
                UserName = "Jane"
            }));
        }

        internal static void Stop()
        {
            // HasExited avoids killing a process that has already ended. WaitForExit lets the port
            // be reused by the next start.
            if (server != null && !server.HasExited)
            {
                server.Kill();
                server.WaitForExit();
            }
            server = null;
        }
    }
}
