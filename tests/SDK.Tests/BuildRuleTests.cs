/*
 * Tests the build rules of the build manager and its helper classes without running a whole build.
 * Private methods of the single BuildManager instance are reached by reflection through Private,
 * and their exceptions are unwrapped from TargetInvocationException so the SdkException error type
 * can be checked. Version numbering reads the build records that Post writes to the test server,
 * so within that test the posts must come before each expected value. The other tests write small
 * version, C, map and XML files to temporary folders and check how they are rewritten, validated
 * or read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using RestApi;
using RestApi.TableDefinition;
using SDK.BuildUtilities;
using UserDataManagement;
using Xunit;

namespace SDK.Tests
{
    public class BuildRuleTests : IDisposable
    {
        public void Dispose()
        {
            // Stops the test server after every test in the class, including those that never
            // started it.
            TestServer.Stop();
        }

        [Fact]
        public void ReleaseVersionsCountUpPerHardwareAndLicencePrefix()
        {
            TestServer.StartFresh();
            TestServer.AcceptThisDevice("SDK-LIC-0002");
            UserData.LicenseResponse response;
            // Licence data must be set up first, because the version rules depend on the accepted
            // device licence.
            Assert.True(UserData.Data.InitModule(Program.MinReqSessionSetupVersion, Program.Version, UserData.SoftwareType.SDK, Path.Combine(TestPaths.NewTempFolder(), "Session_Setup.xml"), out response));
            TestFramework.Install();
            TestFramework.CreateProject();
            // The private MyProject field is set directly so the private version methods see the
            // project settings without the project having been opened through the window.
            typeof(BuildManager).GetField("MyProject", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(BuildManager.Manager, Program.settings);
            Func<string> nextVersion = () => (string)Private("GetNewSoftwareReleaseVersion");
            // Uses the same "yyyy-MM-dd HH-mm-ss" form that Post stores as BuildDateTime, so these
            // records count as builds made today.
            string today = DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss");

            // With no builds recorded yet, the first number the test expects is 100002001.
            Assert.Equal("100002001", nextVersion());
            File.WriteAllText(Path.Combine(TestServer.DataFolder, "database", "Emerge", "SDK_BUILDS.json"), "[]");
            // An empty record list gives the same first number as having no records.
            Assert.Equal("100002001", nextVersion());

            // Traced result: 100002005 from an old date and 100001007 from today give 100002006.
            // The next number follows the highest build with the same first six digits, whatever
            // its date, and the 100001 build is not counted.
            Post("100002005", "2020-01-01 10-00-00");
            Post("100001007", today);
            Assert.Equal("100002006", nextVersion());

            Post("100002006", today);
            Post("100002007", today);
            // Today's builds with the 100002 prefix are 100002006 and 100002007, so the parameter
            // version is today's date followed by their count plus one, which is 03.
            Assert.Equal(DateTime.Now.ToString("yyyyMMdd") + "03", Private("GetNewParameterVersionString", "100002008"));
            // No build today has the 300001 prefix, so the counter starts at 01.
            Assert.Equal(DateTime.Now.ToString("yyyyMMdd") + "01", Private("GetNewParameterVersionString", "300001001"));

            // A recorded 100002999 leaves no next number under this prefix, and the test expects a
            // release-version error.
            Post("100002999", "2020-01-01 10-00-00");
            // Reflection wraps the thrown exception in TargetInvocationException, so the inner one
            // is rethrown for Assert.Throws to see.
            SdkException error = Assert.Throws<SdkException>(() => { try { nextVersion(); } catch (TargetInvocationException ex) { throw ex.InnerException; } });
            Assert.Equal(SdkException.ErrorTypes.PreBuildError_ReleaseVersionError.ToString(), error.ErrorType);
        }

        [Fact]
        public void VersionFileGetsTheReleaseAndParameterVersions()
        {
            TestFramework.Install();
            TestFramework.CreateProject();
            Settings settings = Program.settings;
            settings.SoftwareReleaseVersion = "100002001";
            settings.ParameterReleaseVersion = "2026121801";
            Directory.CreateDirectory(Path.GetDirectoryName(settings.VersionSourceFilePathInput));
            // Four lines look like version variables and one is unrelated; NV1Data has no
            // initializer.
            File.WriteAllLines(settings.VersionSourceFilePathInput, new[]
            {
                "UInt32 PROD_M_BSW_Ver_Release = 0; // release",
                "UInt32 PROD_M_BSW_Ver_Revision = 7;",
                "UInt32 PROD_M_CalData_Ver = 0;",
                "UInt32 PROD_M_NV1Data_Ver;",
                "UInt32 Other = 5;"
            });

            Private("CreateVersionInfoFile", settings);
            // Expected rewrite: Release gets the software release version, Revision is reset to 0,
            // and CalData gets the parameter version, each written as "=value;" with any trailing
            // comment dropped. Lines without an initializer and unrelated lines stay as they were.
            Assert.Equal(new[]
            {
                "UInt32 PROD_M_BSW_Ver_Release =100002001;",
                "UInt32 PROD_M_BSW_Ver_Revision =0;",
                "UInt32 PROD_M_CalData_Ver =2026121801;",
                "UInt32 PROD_M_NV1Data_Ver;",
                "UInt32 Other = 5;"
            }, File.ReadAllLines(settings.VersionSourceFilePathInput));

            File.Delete(settings.VersionSourceFilePathInput);
            // Once the version source file is removed, the same call must fail with the
            // firmware-version-file-not-found error.
            SdkException error = Assert.Throws<SdkException>(() => { try { Private("CreateVersionInfoFile", settings); } catch (TargetInvocationException ex) { throw ex.InnerException; } });
            Assert.Equal(SdkException.ErrorTypes.PreBuildError_FirmwareVersionFileNotFoundError.ToString(), error.ErrorType);
        }

        /// <summary>
        /// Cases: only the SDK_Modul_Interfaces form with an accepted type passes. Plain types,
        /// double and other interface macros fail, and an extern inside a line or block comment is
        /// ignored.
        /// </summary>
        [Theory]
        [InlineData("extern SDK_Modul_Interfaces Float32 MC_MotorSpeed;", true)]
        [InlineData("extern int MC_MotorSpeed;", false)]
        [InlineData("extern SDK_Modul_Interfaces double MC_MotorSpeed;", false)]
        [InlineData("extern Other_Interfaces UInt8 MC_State;", false)]
        [InlineData("Float32 x = 1.0f; // extern int y;", true)]
        [InlineData("/* start\nextern int y;\n*/", true)]
        public void ExternDeclarationsMustUseTheModuleInterfaceForm(string code, bool valid)
        {
            string file = Path.Combine(TestPaths.NewTempFolder(), "Module.c");
            // Each case is placed after an include line, the way a module source file would look.
            File.WriteAllText(file, "#include \"Module.h\"\n" + code + "\n");
            string message;
            Assert.Equal(valid, UserFileValidation.CheckUserFile(file, out message));
            string other = Path.ChangeExtension(file, ".txt");
            File.Move(file, other);
            // A .txt copy of the same content passes even when the .c file failed, so the check
            // depends on the file extension.
            Assert.True(UserFileValidation.CheckUserFile(other, out message));
        }

        [Fact]
        public void MapAddressesFillTheVariablesAndMissingOnesAreNamed()
        {
            string map = Path.Combine(TestPaths.NewTempFolder(), "SDK.map");
            // The first row is a column header; the rows below give a name, a hex address, a type,
            // a size and an object.
            File.WriteAllLines(map, new[]
            {
                "    Symbol Name                              Value     Type        Size  Object",
                "    MC_MotorSpeed                            0x20000000   Data           4  framework.o(.data)",
                "    Speed1                                   0x2000000C   Data           4  speed.o(.data)"
            });
            List<MapFileVariable> mapVariables = MapFileClass.GetAllVariablesFromMapFile(map);
            Assert.Equal("0x2000000C", mapVariables.Single(x => x.Name == "Speed1").Address);

            List<TargetLinkDDVariable> variables = new[] { "MC_MotorSpeed", "Speed1" }.Select(x => new TargetLinkDDVariable(x, "", "SFLOAT", "", "1", "0", "1", "-")).ToList();
            // UpdateAddresses writes each map address into the variable with the same name in the
            // passed list.
            SoftwareDescriptionFileClass.UpdateAddresses(ref variables, mapVariables);
            Assert.Equal("0x20000000", variables[0].Address);

            variables.Add(new TargetLinkDDVariable("Missing_Var", "", "SFLOAT", "", "1", "0", "1", "-"));
            // A variable with no entry in the map makes the whole update fail, and the error text
            // names that variable.
            SdkException error = Assert.Throws<SdkException>(() => SoftwareDescriptionFileClass.UpdateAddresses(ref variables, mapVariables));
            Assert.Equal(SdkException.ErrorTypes.PostBuildError_VariablesNotFoundInCode.ToString(), error.ErrorType);
            Assert.Contains("Missing_Var", error.ErrorExplicit);
        }

        [Fact]
        public void VariableWithoutDescriptionOrAddressTakesNothingFromTheOneBefore()
        {
            string file = Path.Combine(TestPaths.NewTempFolder(), "Variables.xml");
            // The second variable has a name but no properties at all.
            File.WriteAllText(file, "<ddRoot><ddObj Kind=\"Variable\" Name=\"First\"><ddProperty Name=\"Description\">Speed</ddProperty>" +
                "<ddProperty Name=\"Type\">UInt8</ddProperty><ddProperty Name=\"Address\">0x20000000</ddProperty><ddProperty Name=\"Min\">0</ddProperty>" +
                "<ddProperty Name=\"Max\">9</ddProperty></ddObj><ddObj Kind=\"Variable\" Name=\"Second\" /></ddRoot>");
            List<TargetLinkDDVariable> variables;
            // The dismisser closes any dialog that reading the file opens, so the test cannot hang
            // on it.
            using (DialogDismisser dismisser = new DialogDismisser())
                variables = TargetLinkDDFileClass.GetVariables(file);
            // The Type value UInt8 is read back as UBYTE.
            Assert.Equal(new[] { "Speed", "UBYTE", "0x20000000", "9" }, new[] { variables[0].LongIdentifier, variables[0].Datatype, variables[0].Address, variables[0].UpperLimit });
            // The second variable gets empty strings rather than values carried over from the
            // first.
            Assert.Equal(new[] { "", "", "", "" }, new[] { variables[1].LongIdentifier, variables[1].Datatype, variables[1].Address, variables[1].UpperLimit });
        }

        private static object Private(string method, params object[] args)
        {
            // Calls a non-public instance method on the BuildManager singleton; any exception
            // arrives wrapped in TargetInvocationException.
            return typeof(BuildManager).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(BuildManager.Manager, args);
        }

        private static void Post(string version, string time)
        {
            // Stores one build record on the test server and fails the test at once if the post
            // does not succeed.
            Assert.True(RestDataProvider.Client.Post(new SDKBuilds { BuildFirmwareVersion = version, BuildDateTime = time }));
        }
    }
}
