/*
 * Exercises the licence registration form against a freshly started test server, with data stored
 * in its JSON tables and mails dropped as files in an outbox. The form's validation timer handler
 * is called by hand through DialogDismisser after each change, so button states can be checked
 * without waiting for the timer. OpenForm shows the form and pumps messages once before the fields
 * are touched, and FillIn sets every required entry.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using RestApi;
using RestApi.TableDefinition;
using ToolLicenseModule;
using UserDataManagement;
using Xunit;

namespace SDK.Tests
{
    public class RegistrationTests : IDisposable
    {
        public RegistrationTests()
        {
            TestServer.StartFresh();
        }

        public void Dispose()
        {
            TestServer.Stop();
        }

        [Fact]
        public void SdkRegistrationMailsACodeAndFilesTheLicenseRequest()
        {
            using (ToolLicenseForm form = OpenForm(ToolLicenseForm.ToolLic.SDK))
            using (DialogDismisser dismisser = new DialogDismisser(form))
            {
                // The country list must come filled from the server before the form is filled in.
                Assert.NotEmpty(DialogDismisser.Field<ComboBox>(form, "comboBoxCountrys").Items);
                FillIn(form, "DEV-PROJECT-01");
                DialogDismisser.Call(form, "ValidateFormTick");
                Assert.True(DialogDismisser.Field<Button>(form, "buttonSubmitEmail").Enabled);
                // Valid entries turn on sending the mail, but confirming stays off until a code is
                // entered.
                Assert.False(DialogDismisser.Field<Button>(form, "buttonConfirm").Enabled);

                DialogDismisser.Call(form, "buttonSubmitEmail_Click");
                string mail = File.ReadAllText(Directory.GetFiles(TestServer.Outbox).Single());
                // Takes the six-character code of capitals and digits that sits between a tab and
                // a newline in the mail.
                string code = Regex.Match(mail, @"\t([A-Z0-9]{6})\n").Groups[1].Value;
                DialogDismisser.Field<TextBox>(form, "textBoxConfirmationCode").Text = code;
                DialogDismisser.Call(form, "ValidateFormTick");
                Assert.True(DialogDismisser.Field<Button>(form, "buttonConfirm").Enabled);

                DialogDismisser.Call(form, "buttonConfirm_Click");
                // Confirming with the mailed code closes the form with OK.
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }

            // The request is stored under this computer's mainboard id with the entered details
            // and sequence number 1.
            LicenseRequest request = RestDataProvider.Client.Get<LicenseRequest>("hostMainboardUuid", HostSystemInfo.GetMainboardUuid());
            Assert.Equal("1", request.SequentialNumber);
            Assert.Equal("SDK-LIC-0001", request.SdkLicenseId);
            Assert.Equal("Jane", request.FirstName);
            Assert.Equal(HostSystemInfo.GetWindowsUuid(), request.HostWindowsUuid);
            // After confirming, the outbox holds three mails, including the one with the code.
            Assert.Equal(3, Directory.GetFiles(TestServer.Outbox).Length);
        }

        [Fact]
        public void ProjectCodeThatIsNotOnTheServerKeepsSendAndConfirmOff()
        {
            using (ToolLicenseForm form = OpenForm(ToolLicenseForm.ToolLic.SDK))
            {
                FillIn(form, "NO-SUCH-PROJECT");
                DialogDismisser.Call(form, "ValidateFormTick");
                // A project code unknown to the server keeps both buttons off.
                Assert.False(DialogDismisser.Field<Button>(form, "buttonSubmitEmail").Enabled);
                Assert.False(DialogDismisser.Field<Button>(form, "buttonConfirm").Enabled);
            }
        }

        [Fact]
        public void EmptyPoolTableKeepsTheEntriesOff()
        {
            // With an empty access-control table the project id entry stays disabled.
            File.WriteAllText(Path.Combine(TestServer.DataFolder, "database", "ET_Licenses", "Access_Control.json"), "[]");
            using (ToolLicenseForm form = new ToolLicenseForm(ToolLicenseForm.ToolLic.SDK))
            using (DialogDismisser dismisser = new DialogDismisser(form))
            {
                form.Show();
                Application.DoEvents();
                Assert.False(DialogDismisser.Field<TextBox>(form, "textBoxProjectId").Enabled);
            }
        }

        [Fact]
        public void EnableToolVariantOffersSkipWithoutSdkLicenceId()
        {
            ToolLicenseForm form = OpenForm(ToolLicenseForm.ToolLic.EnableTool);
            using (form)
            {
                Assert.True(DialogDismisser.Field<Button>(form, "buttonSkip").Visible);
                Assert.False(DialogDismisser.Field<TextBox>(form, "textBoxSdkLicenseId").Visible);
                DialogDismisser.Call(form, "buttonSkip_Click");
                // Skipping does not give an OK result.
                Assert.NotEqual(DialogResult.OK, form.DialogResult);
            }
            // Once the form is disposed, its validation timer must no longer be running.
            Assert.False(DialogDismisser.Field<Timer>(form, "_timerValidate").Enabled);
        }

        private static ToolLicenseForm OpenForm(ToolLicenseForm.ToolLic variant)
        {
            ToolLicenseForm form = new ToolLicenseForm(variant);
            form.Show();
            // One round of message pumping lets the form finish loading before its fields are
            // read.
            Application.DoEvents();
            return form;
        }

        private static void FillIn(ToolLicenseForm form, string projectCode)
        {
            DialogDismisser.Field<TextBox>(form, "textBoxFirstName").Text = "Jane";
            DialogDismisser.Field<TextBox>(form, "textBoxLastName").Text = "Developer";
            DialogDismisser.Field<TextBox>(form, "textBoxCompany").Text = "Example Motors";
            DialogDismisser.Field<TextBox>(form, "textBoxCompanyAddress").Text = "1 Main Street";
            DialogDismisser.Field<TextBox>(form, "textBoxZip").Text = "12345";
            DialogDismisser.Field<TextBox>(form, "textBoxCity").Text = "Springfield";
            DialogDismisser.Field<ComboBox>(form, "comboBoxCountrys").SelectedIndex = 0;
            DialogDismisser.Field<TextBox>(form, "textBoxEmail").Text = "jane.developer@example.com";
            DialogDismisser.Field<TextBox>(form, "textBoxTel").Text = "+1 555 0100";
            DialogDismisser.Field<TextBox>(form, "textBoxProjectId").Text = projectCode;
            DialogDismisser.Field<TextBox>(form, "textBoxSdkLicenseId").Text = "SDK-LIC-0001";
            // The terms checkbox is checked too, and the first country is chosen.
            DialogDismisser.Field<CheckBox>(form, "checkBoxAcceptAgb").Checked = true;
        }
    }
}
