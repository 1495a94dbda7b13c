/*
 * Drives the main window through its handlers and private members, with DialogDismisser closing
 * and recording every message box and sub-dialog. Each test gets a freshly started test server and
 * an installed test framework, but no accepted device licence, and the server is stopped
 * afterwards.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SDK.GUI;
using Xunit;

namespace SDK.Tests
{
    public class MainformTests : IDisposable
    {
        public MainformTests()
        {
            TestServer.StartFresh();
            TestFramework.Install();
        }

        public void Dispose()
        {
            TestServer.Stop();
        }

        [Fact]
        public void StartWithoutLicenceDataOpensRegistrationAndEndsWhenItIsSkipped()
        {
            using (Mainform form = new Mainform())
            using (DialogDismisser dismisser = new DialogDismisser(form))
            {
                form.Show();
                // Pumps messages for up to 300 rounds of 50 ms, about 15 seconds, until the window
                // closes or hides itself.
                for (int i = 0; i < 300 && !form.IsDisposed && form.Visible; i++)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(50);
                }
                Assert.True(form.IsDisposed || !form.Visible);
                // The dismisser closes the registration dialog, which counts as skipping it, and
                // then the skipped-registration error box.
                Assert.Contains("Licence registration", dismisser.Captions);
                Assert.Contains("Error " + new SdkException(SdkException.ErrorTypes.LicenseError_RegistrationSkipped).ErrorCode, dismisser.Captions);
                // The registration dialog must open only once.
                Assert.Equal(1, dismisser.Captions.Count(x => x == "Licence registration"));
            }
        }

        [Fact]
        public void SecondRunningCopyIsRefused()
        {
            // This flag is static, so the finally block resets it to keep other tests unaffected.
            Program.MultiInstanceRunning = true;
            try
            {
                using (Mainform form = new Mainform())
                using (DialogDismisser dismisser = new DialogDismisser(form))
                {
                    Assert.False(form.CheckStart());
                    // The refusal shows exactly one box, the multi-instance error.
                    Assert.Equal(new[] { "Error " + new SdkException(SdkException.ErrorTypes.MultiInstanceError).ErrorCode }, dismisser.Captions);
                }
            }
            finally
            {
                Program.MultiInstanceRunning = false;
            }
        }

        [Fact]
        public void NewProjectIsCreatedAndOpensAgain()
        {
            string folder = TestPaths.NewTempFolder();
            using (Mainform form = new Mainform())
            {
                // Shows the settings page through its private method so that its text boxes can be
                // filled.
                DialogDismisser.Invoke(form, "ShowSettings");
                DialogDismisser.Field<TextBox>(form, "textBoxProjectName").Text = "Demo";
                DialogDismisser.Field<TextBox>(form, "textBoxProjectFolder").Text = folder;
                form.buttonCreateProject_Click(form, EventArgs.Empty);

                string projectFile = Path.Combine(folder, "Demo", "Demo.sdkproj");
                Assert.True(File.Exists(projectFile));
                Assert.Equal(projectFile, Properties.Settings.Default.LastUsedProjectFile);

                // Program.settings is replaced with empty settings so the check below proves that
                // OpenProject loads the file again.
                Program.settings = new Settings();
                form.OpenProject(projectFile);
                Assert.True(Program.settings.IsSettingValid);
                Assert.Equal("Demo", Program.settings.projectSettings.ProjectName);
                Assert.Equal("SAMPLE-MC-1.0.0", Program.settings.frameworkSettings.FrameworkUniqueId);
            }
        }

        [Fact]
        public void AppliedModulesAreSavedAndGetTheirTemplate()
        {
            string project = TestFramework.CreateProject();
            using (Mainform form = new Mainform())
            {
                DialogDismisser.Invoke(form, "ShowProject");
                CheckedListBox modules = DialogDismisser.Field<CheckedListBox>(form, "checkedListBoxModules");
                // The list offers exactly these two modules, in this order.
                Assert.Equal(new[] { "Speed controller", "Torque limiter" }, modules.Items.Cast<object>().Select(x => x.ToString()));
                modules.SetItemChecked(0, true);
                // Only the first module is checked when the selection is applied.
                form.buttonApplyModules_Click(form, EventArgs.Empty);
            }

            // Only the checked module is saved to the project file and gets its template files;
            // the unchecked one gets no folder.
            Assert.Equal(new[] { "SpeedControl" }, ProjectFile.LoadFromFile(Path.Combine(project, "Demo.sdkproj")).SelectedModuleNames);
            Assert.Contains("SpeedControl_Setpoint", File.ReadAllText(Path.Combine(project, "SpeedControl", "SpeedControl.c")));
            Assert.True(File.Exists(Path.Combine(project, "SpeedControl", "SpeedControl_Variables.xml")));
            Assert.False(Directory.Exists(Path.Combine(project, "TorqueLimit")));
        }

        [Fact]
        public void KeilPathIsTakenOnlyWhenItHoldsKeil470()
        {
            using (Mainform form = new Mainform())
            using (DialogDismisser dismisser = new DialogDismisser(form))
            {
                TextBox keilPath = DialogDismisser.Field<TextBox>(form, "textBoxKeilPath");
                // An empty folder does not hold the expected compiler.
                keilPath.Text = TestPaths.NewTempFolder();
                form.buttonSaveSettings_Click(form, EventArgs.Empty);
                // The rejected path is not stored; the setting keeps the test framework's compiler
                // path and an error box is shown.
                Assert.Equal(TestFramework.KeilPath, Properties.Settings.Default.KeilCompilerPath);
                Assert.Contains("Error " + new SdkException(SdkException.ErrorTypes.BuildError_KeilPathError).ErrorCode, dismisser.Captions);

                string otherKeil = TestPaths.NewTempFolder();
                // A full copy of the compiler folder is accepted and stored.
                Program.DirectoryCopy(TestFramework.KeilPath, otherKeil, true, true);
                keilPath.Text = otherKeil;
                form.buttonSaveSettings_Click(form, EventArgs.Empty);
                Assert.Equal(otherKeil, Properties.Settings.Default.KeilCompilerPath);
            }
        }

        [Fact]
        public void BuildProgressFollowsTheWholeBarWhenOnlyAStripIsRepainted()
        {
            using (Mainform form = new Mainform())
            using (Bitmap image = new Bitmap(600, 24))
            using (Graphics graphics = Graphics.FromImage(image))
            {
                ProgressBar bar = DialogDismisser.Field<ProgressBar>(form, "progressBarBuild");
                bar.Value = 50;
                // Only the strip from x 500 to 599 is asked to repaint.
                DialogDismisser.Invoke(bar, "OnPaint", new PaintEventArgs(graphics, new Rectangle(500, 0, 100, 24)));
                // At value 50 the bar is filled at x 200 but not at x 400, so the filled width
                // comes from the value and the bar, not from the small repainted strip.
                Assert.Equal(Color.SteelBlue.ToArgb(), image.GetPixel(200, 12).ToArgb());
                Assert.NotEqual(Color.SteelBlue.ToArgb(), image.GetPixel(400, 12).ToArgb());
            }
        }

        [Fact]
        public void BuildIsRefusedWithoutAProject()
        {
            using (Mainform form = new Mainform())
            using (DialogDismisser dismisser = new DialogDismisser(form))
            {
                form.buttonBuild_Click(form, EventArgs.Empty);
                // With no project loaded, clicking build starts nothing and shows the no-project
                // error.
                Assert.False(BuildManager.Manager.IsBuildProcessBusy);
                Assert.Contains("Error " + new SdkException(SdkException.ErrorTypes.SettingsError_NoProjectFileLoaded).ErrorCode, dismisser.Captions);
            }
        }
    }
}
