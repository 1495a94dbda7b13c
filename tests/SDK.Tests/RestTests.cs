/*
 * Runs the REST client against a server process that is started fresh for each test. xUnit makes a
 * new instance of the class for every test, so the constructor and Dispose bracket each one. The
 * licence test calls InitModule three times on one session file, changing the server records
 * between calls. The second test covers table rows, a partial-match lookup, a file upload with
 * listing and download, and mail written to the server's outbox. The last test exercises the
 * fleet-manager helpers on in-memory lists only.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RestApi;
using RestApi.TableDefinition;
using UserDataManagement;
using Xunit;

namespace SDK.Tests
{
    public class RestTests : IDisposable
    {
        /// <summary>
        /// Each test therefore gets an empty data folder and no remembered licence check from an
        /// earlier test.
        /// </summary>
        public RestTests()
        {
            TestServer.StartFresh();
        }

        public void Dispose()
        {
            TestServer.Stop();
        }

        [Fact]
        public void LicenceCheckAtStartRefusesMissingAndExpiredLicencesAndAcceptsAValidOne()
        {
            // The session file goes in a folder of its own, so the File.Exists check further down
            // shows that only the successful check wrote it.
            string sessionFile = Path.Combine(TestPaths.NewTempFolder(), "Session_Setup.xml");
            string deviceId = UserData.GetUniqueDeviceId();
            UserData.LicenseResponse response;

            // With no licence record for this device, InitModule returns false and sets the
            // LIC_MISSING flag. The response is a flags value, so it is tested with HasFlag.
            Assert.False(UserData.Data.InitModule(Program.MinReqSessionSetupVersion, Program.Version, UserData.SoftwareType.SDK, sessionFile, out response));
            Assert.True(response.HasFlag(UserData.LicenseResponse.LIC_MISSING));

            // A licence with a validity end already past is filed, and this device is bound to it,
            // so the second check fails as EXPIRED rather than missing.
            Assert.True(RestDataProvider.Client.Post(new SDKLicensing { SdkLicenseId = "SDK-LIC-OLD", MinimumRequiredSdkVersion = "1.0.0", SdkLicenseValidUntil = "2020-01-01", ActualSdkLicenseStatus = "active" }));
            TestServer.AcceptThisDevice("SDK-LIC-OLD");
            Assert.False(UserData.Data.InitModule(Program.MinReqSessionSetupVersion, Program.Version, UserData.SoftwareType.SDK, sessionFile, out response));
            Assert.True(response.HasFlag(UserData.LicenseResponse.EXPIRED));

            // The device's session record is pointed at another licence id. That id is not posted
            // in this test, so the OK result depends on the data the server starts from.
            Assert.True(RestDataProvider.Client.Update("uniqueDeviceId", deviceId, new SessionSetup { SdkLicenseId = "SDK-LIC-0002" }));
            Assert.True(UserData.Data.InitModule(Program.MinReqSessionSetupVersion, Program.Version, UserData.SoftwareType.SDK, sessionFile, out response));
            Assert.Equal(UserData.LicenseResponse.OK, response);
            Assert.True(File.Exists(sessionFile));
            // The record is read back by device id, which shows that the check wrote back today's
            // refresh date and the running SDK version.
            SessionSetup record = RestDataProvider.Client.GetFromDatabase<SessionSetup>(deviceId);
            Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), record.LastLicenseRefresh);
            Assert.Equal(Program.Version.ToString(), record.CurrentSdkVersion);
        }

        [Fact]
        public void TablesFilesAndMailGoThroughTheService()
        {
            Assert.True(RestDataProvider.Client.Post(new SDKBuilds { BuildFirmwareVersion = "100001001", BuildDateTime = "2026-12-18 10-00-00" }));
            Assert.Equal("2026-12-18 10-00-00", RestDataProvider.Client.GetFromDatabase<SDKBuilds>("100001001").BuildDateTime);
            // An unknown key yields an object with empty fields rather than null, because the test
            // reads a property from it.
            Assert.Null(RestDataProvider.Client.GetFromDatabase<SDKBuilds>("999999999").BuildFirmwareVersion);

            // This Update overload finds the row by the object's own firmware-version key. With an
            // unknown key it returns false, as the second call shows.
            Assert.True(RestDataProvider.Client.Update(new SDKBuilds { BuildFirmwareVersion = "100001001", BuildFromUniqueUserId = "20001" }));
            Assert.Equal("20001", RestDataProvider.Client.Get<SDKBuilds>().Single(x => x.BuildFirmwareVersion == "100001001").BuildFromUniqueUserId);
            Assert.False(RestDataProvider.Client.Update(new SDKBuilds { BuildFirmwareVersion = "100009999", BuildFromUniqueUserId = "20001" }));

            Assert.True(RestDataProvider.Client.Post(new SessionSetup { UniqueDeviceId = "old-device", Dongle_ID = "ABCDEFGH12;XYZ" }));
            // GetLike finds the row whose Dongle_ID contains the given text. Here "ABCDEFGH12;" is
            // the leading part of the stored value.
            Assert.Equal("old-device", RestDataProvider.Client.GetLike<SessionSetup>("Dongle_ID", "ABCDEFGH12;").UniqueDeviceId);

            string file = Path.Combine(TestPaths.NewTempFolder(), "Emerge_MC_V100001001.eefx");
            File.WriteAllText(file, "firmware image");
            // Files are uploaded under a folder named by the build version. The listing returns
            // paths rooted at public/BuildFolder, which DownloadFile accepts unchanged.
            Assert.True(RestHelperFunc.UploadFileBuildFolder(new List<string> { file }, "100001001"));
            List<string> listed = RestHelperFunc.GetListOfDirectoryFiles<FileSdkBuildFolder>("/100001001/");
            Assert.Equal(new[] { "public/BuildFolder/100001001/Emerge_MC_V100001001.eefx" }, listed);
            string downloaded = Path.Combine(TestPaths.NewTempFolder(), "copy.eefx");
            RestDataProvider.Client.DownloadFile(listed[0], downloaded);
            Assert.Equal("firmware image", File.ReadAllText(downloaded));

            Assert.True(RestHelperFunc.SendMail("jane.developer@example.com", "Code", "Your code:", "ABC123", "Regards"));
            // The server writes each mail as a file in the outbox. Single fails unless exactly one
            // mail was written.
            string mail = File.ReadAllText(Directory.GetFiles(TestServer.Outbox).Single());
            Assert.Contains("jane.developer@example.com", mail);
            Assert.Contains("ABC123", mail);
        }

        [Fact]
        public void FleetManagerWithoutAPoolGetsNoPoolsAndTheUsersOfTheOwnProject()
        {
            SessionSetup manager = new SessionSetup { IsFleetManager = "1", ProjectCode = "NO-POOL" };
            List<AccessControl> pools = new List<AccessControl> { new AccessControl { ProjectCode = "DEV-PROJECT-01", FleetManagerProjectCode = "" } };
            // The manager's project code matches no pool's FleetManagerProjectCode, because the
            // only pool has an empty one, so no pools are returned.
            Assert.Empty(RestHelperFunc.GetAssociatedLicensePoolsToFleetmanager(manager, pools));
            List<SessionSetup> users = new List<SessionSetup> { manager, new SessionSetup { ProjectCode = "DEV-PROJECT-01" } };
            // The other user belongs to a different project, so only the manager's own record
            // comes back.
            Assert.Equal(new[] { manager }, RestHelperFunc.GetAssociatedUsersToFleetmanager(manager, users, pools));
        }
    }
}
