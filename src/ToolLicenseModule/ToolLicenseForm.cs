/*
 * Shows a Windows Forms dialog that collects a customer's name, company address, country, e-mail,
 * phone and project code, plus an SDK license id for the SDK variant, and files them as a
 * LicenseRequest with the REST service. On Load the form checks that the service can be reached.
 * It then looks for a stored SessionSetup for this device, falling back to a dongle-id prefix
 * search, or for an earlier LicenseRequest for this mainboard. Depending on what it finds, it
 * shows the data read-only, pre-fills the fields, or offers a blank form with a country list. A
 * one-second timer reruns ValidateForm, which also sets the error icons. The timer first enables
 * the send-code button, then enables the confirm button once the typed code matches a random code
 * made on Load. The confirm handler posts or updates the request, sends mails and closes with
 * DialogResult.OK.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text; 
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using System.Globalization;

using RestApi;
using UserDataManagement;
using CryptoModule;
using RestApi.TableDefinition;

namespace ToolLicenseModule
{
    /// <summary>
    /// Form which is used for entering user datas which are required for EnableTool and SDK license.
    /// </summary>
    public class ToolLicenseForm : Form
    {
        /// <summary>
        /// Chooses the product being licensed. The SDK value makes the SDK license id field
        /// visible, requires it in ValidateForm and writes it into the request.
        /// </summary>
        public enum ToolLic
        {
            EnableTool,
            SDK
        }
        
        //====================================================================
        //===================[               PRIVATE            ]=============
        //====================================================================
        #region[ Fields ]
        // Minimum EnableTool version which is required. If ET's version is < this => no permission to access Pools!
        private const double _minEtversion = 80.5;
        /// <summary>
        /// Project codes read from the AccessControl table on Load. ValidateForm accepts
        /// textBoxProjectId only on an exact, case-sensitive match with an entry. The field is
        /// static, so one list serves every instance.
        /// </summary>
        private static volatile List<String> _projectCodeListFromDb = new List<string>();
        /// <summary>
        /// SDK license ids that no registered SessionSetup carries yet. It is filled on Load for
        /// the SDK variant only and checked in ValidateForm.
        /// </summary>
        private static volatile List<String> _sdkLicIdListFromDb = new List<string>();
        /// <summary>
        /// Session setup found for this device on Load. When set, the fields are shown read-only
        /// and the timer treats the e-mail code as already verified.
        /// </summary>
        private static volatile SessionSetup _userEntry = null;
        /// <summary>
        /// License request filed earlier from this mainboard. It is kept only when it has a
        /// sequential number and the same Windows UUID, and it is then used to pre-fill the fields.
        /// </summary>
        private static volatile LicenseRequest _licenseRequest = null;
        /// <summary>
        /// Counts validated clicks on the send button for this instance. Clicks one and two send a
        /// mail; the third and later clicks only warn.
        /// </summary>
        private int _numberOfMailsSent = 0;

        /// <summary>
        /// Set when the fields come from an earlier request. Its only effect is to silence the
        /// one-time project code hint in ProjectTextBox_Click.
        /// </summary>
        private static volatile bool _formWasAlreadySubmitted = false;
        /// <summary>
        /// Code generated on Load and compared by the timer with textBoxConfirmationCode. It is
        /// static, so each Load that gets this far replaces the code a previous form sent.
        /// </summary>
        private static string _verificationCode = null;
        /// <summary>
        /// Product chosen by the latest constructor call. It is static, so every open instance
        /// reads the same value.
        /// </summary>
        private static ToolLic _ToolLicFor = ToolLic.EnableTool;
        #endregion;

        /// <summary>
        /// InitializeComponent runs first so the controls exist before the timer is set up. The
        /// product is stored here because Load reads it.
        /// </summary>
        public ToolLicenseForm(ToolLic ToolToBeLicensed)
        {
            // Creates the controls, applies their resources and wires the event handlers,
            // including Load.
            InitializeComponent();
            _ToolLicFor = ToolToBeLicensed;

            // Validate the user entries periodically
            _timerValidate.Interval = 1000;
            // Ticks arrive only once the message loop runs, so the Tick handler attached on the
            // next line still sees the first tick. Each tick reruns every field check roughly once
            // a second.
            _timerValidate.Enabled = true;
            // ValidateFormTick is the only place that enables or disables the send and confirm
            // buttons while the form is open.
            _timerValidate.Tick += new EventHandler(ValidateFormTick);
        }

        /// <summary>
        /// Reads a control's localized design-time caption from the form's resources under the key
        /// control.Name + ".Text". The timer uses it to restore a button caption after blanking it.
        /// </summary>
        private string GetResourceTextFromControl(Control control)
        {
            // A new resource manager is created on every call, and the timer may call this twice
            // per tick.
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ToolLicenseForm));
            return resources.GetString(control.Name + ".Text");
        }

        /// <summary>
        /// Builds a code of the given length from 26 upper-case letters and 10 digits, drawing one
        /// byte at a time from the cryptographic generator until enough characters are accepted.
        /// </summary>
        private static string CreateVerificationCode(int length)
        {
            // 36 symbols; the modulo below indexes into this string.
            const string alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            StringBuilder code = new StringBuilder(length);
            // A single-byte buffer is refilled on each pass, so each pass yields at most one
            // character.
            byte[] buffer = new byte[1];
            using (var rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
            {
                // The loop runs until length characters are collected. Rejected bytes add passes
                // but never characters.
                while (code.Length < length)
                {
                    rng.GetBytes(buffer);
                    // Reject values beyond the largest multiple of the alphabet size to avoid bias
                    if (buffer[0] < 252)
                        code.Append(alphabet[buffer[0] % alphabet.Length]);
                }
            }
            // A call with length 6, as Load uses, always returns exactly six characters.
            return code.ToString();
        }

        /// <summary>
        /// Controls created in InitializeComponent. Each one is placed in a cell of
        /// tableLayoutPanel1 there.
        /// </summary>
        ErrorProvider errorProvider1;
        HelpProvider helpProvider1;
        TableLayoutPanel tableLayoutPanel1;
        RichTextBox textBoxAgbDisclaimer;
        TextBox textBoxSdkLicenseId;
        Label labelSdkLicenseId;
        TextBox textBoxProjectId;
        Label labelProjectCode;
        TextBox textBoxTel;
        Label labelPhoneNumber;
        TextBox textBoxEmail;
        Label labelMailAddress;
        Label labelCountry;
        TextBox textBoxCity;
        Label labelCity;
        TextBox textBoxZip;
        Label labelZipCode;
        TextBox textBoxCompanyAddress;
        Label labelAddress;
        TextBox textBoxCompany;
        Label labelCompanyName;
        TextBox textBoxFirstName;
        Label labelFirstName;
        TextBox textBoxLastName;
        Label labelLastName;
        PictureBox pictureBox_datasSubmissionOkay;
        Button buttonConfirm;
        Label labelRegistrationStep3;
        PictureBox pictureBox_verificationOkay;
        TextBox textBoxConfirmationCode;
        Label labelRegistrationStep2;
        PictureBox pictureBox_MailSendOkay;
        Button buttonSubmitEmail;
        Label labelRegistrationStep1;
        CheckBox checkBoxAcceptAgb;
        Label labelMIVALIA;
        Label labelQuesttionMarkProjectCode;
        ComboBox comboBoxCountrys;
        Button buttonSkip;

    #region[ Event Handlers ]

        /// <summary>
        /// Decides which mode the form opens in: read-only for a known user, pre-filled from an
        /// earlier request, or blank for a new registration. Early returns after DisableEntryFields
        /// leave the form open but inert.
        /// </summary>
        private void ToolLicenseForm_Load(object sender, EventArgs e)
        {
            // Set when an SDK form finds a stored user without an SDK id, so the earlier license
            // request is still looked up below.
            bool update_data_from_fw = false;

            // Any exception in this block, including from the RTF assignment, is caught and
            // treated as having no stored user.
            try
            {
                // The terms text is loaded first, so it is present even when a later check
                // disables the form.
                this.textBoxAgbDisclaimer.Rtf = ToolLicenseFormResource.str_ToolLicenseForm_DisclaimerRTF;

                errorProvider1.Clear();
                // Error icons stay steady instead of blinking, because the timer re-sets them
                // every second.
                errorProvider1.BlinkStyle = ErrorBlinkStyle.NeverBlink;

                // Check if we have connection to REST API. If not => inform user and do NOT enable any things!
                if (!RestHelperFunc.CheckRestApiConnection())
                {
                    // Offline: the user is warned and the form is disabled. The return comes
                    // before the code is generated and before any list is loaded.
                    MessageBox.Show(this, ToolLicenseFormResource.str_ToolLicenseForm_OfflineMessageText, ToolLicenseFormResource.str_ToolLicenseForm_OfflineMessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    DisableEntryFields();
                    return;
                }

                // Generate a random verification code for email validation.
                _verificationCode = CreateVerificationCode(6);

                // Only show SDK license id if tool was enabled for SDK
                if (_ToolLicFor != ToolLic.SDK)
                {
                    this.textBoxSdkLicenseId.Visible = false;
                    this.labelSdkLicenseId.Visible = false;
                }

                // Check if any session setup(user entry) was already stored on DB
                SessionSetup entryFound = RestDataProvider.Client.GetFromDatabase<SessionSetup>(UserData.GetUniqueDeviceId());
                // Both the null check and the Dongle_ID check are needed, because a returned
                // object without a dongle id is treated like no entry.
                if ((entryFound != null) && (entryFound.Dongle_ID != null))
                {
                    // From here on, a non-null _userEntry means the form shows a registered user.
                    _userEntry = entryFound;

                    // Need to update user data from FW if user entered before ET or SDK was licensed (only SerialPin was entered and customer data is missing)
                    if ((_ToolLicFor == ToolLic.SDK) && (String.IsNullOrWhiteSpace(_userEntry.SdkLicenseId)))
                        update_data_from_fw = true;
                }
                else
                {
                    // Second search by the dongle-id prefix. An exception is only printed to debug
                    // output, so the outer try carries on.
                    SessionSetup entryByDongleFound = null;
                    // do a second check in case of older ET version which created another UniqueDeviceId
                    try
                    {
                        // GetLike searches the Dongle_ID column with the local prefix.
                        entryByDongleFound = RestDataProvider.Client.GetLike<SessionSetup>("Dongle_ID", UserData.GetPartOfDongleID());
                    }
                    catch (Exception ex)
                    {
                        // After this print, entryByDongleFound stays null and the check below
                        // fails.
                        Debug.Print("RestAPI GetLike request for DongleId threw exception: " + ex);
                    }

                    // A match is accepted only when its returned Dongle_ID begins with the local
                    // prefix.
                    if ((entryByDongleFound != null) && (entryByDongleFound.Dongle_ID != null) && (entryByDongleFound.Dongle_ID.StartsWith(UserData.GetPartOfDongleID())))
                    {
                        // In case of ET which has invalid unique device id, force user to get a fixed version (i.e. 81+)
                        if (String.IsNullOrWhiteSpace(entryByDongleFound.UniqueDeviceId))
                        {
                            // A stored entry without a UniqueDeviceId stops the load with a
                            // conflict warning. Nothing is fetched afterwards.
                            MessageBox.Show(this, ToolLicenseFormResource.str_ToolLicenseForm_LicenseDataConfictMessage, ToolLicenseFormResource.str_ToolLicenseForm_LicenseDataConfictCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            DisableEntryFields();
                            return;
                        }
                    }
                }
            }
            catch
            {
                // Clearing _userEntry here makes the request lookup below run, as for a new
                // device.
                _userEntry = null;
            }

            // If we have no customer data registered for this dongle id => check if user already requested a license
            if ((_userEntry == null) || (update_data_from_fw))
            {
                try
                {
                    // Requests are keyed by mainboard UUID. A null result throws on the property
                    // access, and the catch turns that into null as well.
                    _licenseRequest = RestDataProvider.Client.Get<LicenseRequest>("hostMainboardUuid", HostSystemInfo.GetMainboardUuid());
                    // The request is kept only if it has a sequential number and was filed from
                    // the same Windows installation, so a cloned mainboard UUID on another Windows
                    // system is not matched.
                    if ((_licenseRequest.SequentialNumber == null) || (_licenseRequest.HostWindowsUuid != HostSystemInfo.GetWindowsUuid()))
                    {
                        _licenseRequest = null;
                    }
                }
                catch
                {
                    // Any failed lookup simply means no earlier request.
                    _licenseRequest = null;
                }
            }

            // Load all available license pools in order if form can be accessed and if SDK was enabled request SDK license informations too
            List<AccessControl> AllLicPools = new List<AccessControl>();
            // The lists start empty, not null, so the loops below can run even when nothing was
            // fetched for the SDK case.
            List<SDKLicensing> AllSdkLicenses = new List<SDKLicensing>();
            List<SessionSetup> AllRegUsers = new List<SessionSetup>();
            try
            {
                // The full pool table is fetched; its project codes and version strings are used
                // below.
                AllLicPools = RestDataProvider.Client.Get<AccessControl>();
                if (_ToolLicFor == ToolLic.SDK)
                {
                    AllSdkLicenses = RestDataProvider.Client.Get<SDKLicensing>();
                    // Registered sessions are fetched only to tell which SDK ids are already
                    // taken.
                    AllRegUsers = RestDataProvider.Client.Get<SessionSetup>();
                }
            }
            catch (Exception)
            {
                // Any failed fetch sets all three lists to null, which skips the whole next block.
                // No project codes are loaded, so every project code entered fails validation.
                AllLicPools = null;
                AllSdkLicenses = null;
                AllRegUsers = null;
            }

            // Collect all licenses and SDK to compare user entries with. Also check if user is permitted to access license pool tables (i.e. outdated ET version) for ET and SDK
            _projectCodeListFromDb.Clear();
            // Runs only when the pool table was fetched.
            if (AllLicPools != null)
            {
                foreach (AccessControl LicInfo in AllLicPools)
                {
                    // Codes are copied as stored; ValidateForm later compares them by exact string
                    // match.
                    _projectCodeListFromDb.Add(LicInfo.ProjectCode);
                }

                if (_ToolLicFor == ToolLic.SDK)
                {
                    // SDK licenses are only present for the SDK variant, which also fetched the
                    // user list.
                    foreach (var SdkLic in AllSdkLicenses)
                    {
                        // Only add unused SDK licenses (where no user data was already assigned to)
                        if (!AllRegUsers.Exists(item => item.SdkLicenseId == SdkLic.SdkLicenseId))
                        {
                            _sdkLicIdListFromDb.Add(SdkLic.SdkLicenseId);
                        }
                    }
                }

                // If version is too old, prevent user from accessing forms
                if (GetOldestEtVersionFromServer(AllLicPools) >= _minEtversion)
                {
                    MessageBox.Show(this, ToolLicenseFormResource.str_ToolLicenseForm_ToolOutOfDateMessageText, ToolLicenseFormResource.str_ToolLicenseForm_ToolOutOfDateMessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    DisableEntryFields();
                    return;
                }
                
                // The fetched tables are only needed for the lists above, so they are emptied once
                // copied.
                AllLicPools.Clear();
                AllSdkLicenses.Clear();
                AllRegUsers.Clear();
            }


            // The user already has been registered (locally in ET or remote in Rest Api) => show user information (read only)
            if (_userEntry != null)
            {
            #region[ Load remote customer entry ]
                // Known user: the fields show the stored session values and are made read-only
                // further down.
                textBoxFirstName.Text = _userEntry.UserName;
                textBoxLastName.Text = _userEntry.UserSurname;
                textBoxCompany.Text = _userEntry.CompanyName;
                textBoxCompanyAddress.Text = _userEntry.CompanyStreet;
                textBoxZip.Text = _userEntry.CompanyZipCode;
                textBoxCity.Text = _userEntry.CompanyCity;

                // The country list gets only the stored name as a plain string at index 0.
                // buttonConfirm_Click detects this single-item case and reads the string instead
                // of a ComboBoxCountryObject.
                comboBoxCountrys.Items.Add(_userEntry.CompanyCountry);
                // Selecting index 0 satisfies the country check in ValidateForm.
                comboBoxCountrys.SelectedIndex = 0;
                
                textBoxEmail.Text = _userEntry.UserEmail;
                textBoxTel.Text = _userEntry.UserPhone;
                // The stored project code must still appear in the loaded project code list for
                // validation to pass.
                textBoxProjectId.Text = _userEntry.ProjectCode;

                // Mark all user and customer data fields with a background color 
                this.textBoxFirstName.ReadOnly = true;
                // Read-only keeps the text selectable but not editable. The timer's checks still
                // run on these values.
                textBoxLastName.ReadOnly = true;
                textBoxCompany.ReadOnly = true;
                textBoxCompanyAddress.ReadOnly = true;
                textBoxZip.ReadOnly = true;
                textBoxCity.ReadOnly = true;
                textBoxEmail.ReadOnly = true;
                textBoxTel.ReadOnly = true;
                // The SDK id field is left editable here because the SDK branch below decides its
                // state.
                textBoxProjectId.ReadOnly = true;

                // Disable email validation fields
                textBoxConfirmationCode.Visible = false;
                // With _userEntry set, the timer never shows this button again, since its only
                // show path requires _userEntry to be null.
                buttonSubmitEmail.Visible = false;

                // Show SDK license ID field and hide other fields
                if (_ToolLicFor == ToolLic.SDK)
                {
                    // Customer data is already available for this id => can hide other fields
                    if (!String.IsNullOrWhiteSpace(_userEntry.SdkLicenseId))
                    {
                        // SDK already licensed for this user: the id is shown read-only and the
                        // terms and three-step section are hidden.
                        this.textBoxSdkLicenseId.Text = _userEntry.SdkLicenseId;
                        this.textBoxSdkLicenseId.ReadOnly = true;
                        this.checkBoxAcceptAgb.Visible = false;
                        this.textBoxAgbDisclaimer.Visible = false;
                        this.labelRegistrationStep1.Visible = false;
                        this.labelRegistrationStep2.Visible = false;
                        this.labelRegistrationStep3.Visible = false;
                        this.buttonConfirm.Visible = false;

                        // The height is reduced to 560 pixels to drop the hidden rows. The width
                        // is unchanged.
                        this.Size = new System.Drawing.Size(this.Size.Width, 560);
                    }
                    // Customer data is avaialbe for this device but SDK was not enabled yet => allow user enable SDK using the next available license
                    else
                    {
                        // User known but SDK not yet enabled: an earlier request supplies the SDK
                        // id. The mail and verification ticks are shown as done, matching the
                        // timer, which treats a known user as verified.
                        if (_licenseRequest != null)
                        {
                            this.textBoxSdkLicenseId.Text = _licenseRequest.SdkLicenseId;
                            _formWasAlreadySubmitted = true;
                        }
                        // These ticks mark steps one and two as done, because a known user skips
                        // the e-mail code.
                        pictureBox_verificationOkay.Visible = true;
                        pictureBox_MailSendOkay.Visible = true;
                        
                        // Focus goes to the SDK id field, the only one left to fill.
                        this.ActiveControl = this.textBoxSdkLicenseId;
                    }
                }
                else
                {
                    // ET is enabled and confirmed by user
                    checkBoxAcceptAgb.Visible = false;
                    // EnableTool user already registered: nothing is left to submit, so the terms
                    // and step controls are hidden.
                    textBoxAgbDisclaimer.Visible = false;
                    labelRegistrationStep1.Visible = false;
                    labelRegistrationStep2.Visible = false;
                    labelRegistrationStep3.Visible = false;
                    buttonConfirm.Visible = false;

                    // Same 560-pixel height as the SDK case above.
                    Size = new System.Drawing.Size(this.Size.Width, 560);
                }
            #endregion
            }
            // In case user has not been registered in remote rest api yet, check if a license request is ready for this device to fill in missing user data font field
            else if (_licenseRequest != null)
            {
            #region[ Load local customer entry from previous license request entry ]
                // No stored user but an earlier request: the fields are filled from it and stay
                // editable, so the user can correct and resubmit. buttonConfirm_Click then updates
                // that request.
                textBoxFirstName.Text = _licenseRequest.FirstName;
                textBoxLastName.Text = _licenseRequest.LastName;
                textBoxCompany.Text = _licenseRequest.CompanyName;
                textBoxCompanyAddress.Text = _licenseRequest.CompanyStreet;
                textBoxZip.Text = _licenseRequest.CompanyZipCode;
                textBoxCity.Text = _licenseRequest.CompanyCity;

                // The same single-string country item as for a known user, which
                // buttonConfirm_Click handles separately.
                comboBoxCountrys.Items.Add(_licenseRequest.CompanyCountry);
                comboBoxCountrys.SelectedIndex = 0;

                textBoxEmail.Text = _licenseRequest.UserEmail;
                textBoxTel.Text = _licenseRequest.UserPhone;
                textBoxProjectId.Text = _licenseRequest.ProjectCode;
                // The SDK id is copied even for EnableTool, where the field stays hidden and is
                // neither validated nor written.
                textBoxSdkLicenseId.Text = _licenseRequest.SdkLicenseId;

                // Marks the data as coming from an earlier submission; this only silences the
                // project code hint.
                _formWasAlreadySubmitted = true; 
            #endregion
            }
            else // No user data request => register a new user
            {
            #region[ Load comboBox ]
                // New registration: focus starts on the first name, and the country list is built
                // from the system cultures.
                this.ActiveControl = this.textBoxFirstName;

                // Fill combo box
                comboBoxCountrys.Items.AddRange(GetCountrys());
            #endregion

                // Show skip button (only for EnableTool)
                if (_ToolLicFor == ToolLic.EnableTool) buttonSkip.Visible = true;
            }

            // Centers the form on its owner. This runs on every path except the early returns
            // above.
            CenterToParent();
        }

        #region[ User data input ]
        /// <summary>
        /// Shows the project code explanation on the first click per instance, and never when the
        /// data came from an earlier request.
        /// </summary>
        private void ProjectTextBox_Click(object _sender, EventArgs _e)
        {
            if (_showOnce && !_formWasAlreadySubmitted)
            {
                 // The flag is cleared before the message box opens, so a second click during the
                 // box cannot show it again.
                 _showOnce = false;
                MessageBox.Show(ToolLicenseFormResource.str_ToolLicenseForm_ProjectCodeInfoMessageText, ToolLicenseFormResource.str_ToolLicenseForm_ProjectCodeInfoMessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        #endregion;

        #region[ Customer email confirmation ]
        /// <summary>
        /// Sends the verification code to the entered address, but only while the whole form
        /// validates. The counter rises before the limit check.
        /// </summary>
        private void buttonSubmitEmail_Click(object _sender, EventArgs _e)
        {
            if (ValidateForm())
            {
                // Counting comes before sending, so a failed send also uses up one of the two
                // attempts.
                _numberOfMailsSent++;
                // With the counter at 1 or 2 a mail is sent; at 3 or more only the warning below
                // appears.
                if (_numberOfMailsSent < 3)
                {
                    string MailSubject = ToolLicenseFormResource.str_ToolLicenseForm_VerificationMailSubject;
                    string MailHeadline = ToolLicenseFormResource.str_ToolLicenseForm_VerificationMailHeadline;
                    // The code follows the localized body text after a tab and ends the body with
                    // a newline.
                    string MailBody = ToolLicenseFormResource.str_ToolLicenseForm_VerificationMailBody + "\t" + _verificationCode + "\n";
                    string MailFooter = "";
                    // The boolean result of SendMail decides which message is shown.
                    if (RestApi.RestHelperFunc.SendMail(textBoxEmail.Text, MailSubject, MailHeadline, MailBody, MailFooter))
                    {
                        // Tick for step one; the timer never hides it again.
                        pictureBox_MailSendOkay.Visible = true;
                        // Moves focus forward as the Tab key would, toward the code field.
                        ProcessTabKey(true);
                        MessageBox.Show(this, ToolLicenseFormResource.str_ToolLicenseForm_VerificationMailSendMessageText, ToolLicenseFormResource.str_ToolLicenseForm_VerificationMailSendMessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        // The user can click again while the counter is below its limit.
                        MessageBox.Show(this, ToolLicenseFormResource.str_ToolLicenseForm_VerificationMailNotSendMessageText, ToolLicenseFormResource.str_ToolLicenseForm_VerificationMailNotSendMessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
                else
                {
                    // Further mails are refused for this form instance. A new instance starts
                    // counting from zero.
                    MessageBox.Show(this, ToolLicenseFormResource.str_ToolLicenseForm_VerificationMailSendToOftenMessageText, ToolLicenseFormResource.str_ToolLicenseForm_VerificationMailSendToOftenMessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }
        /// <summary>
        /// Runs every second. It first sets the send button from validity, then the confirm button
        /// from validity plus either a matching code or a known user. ValidateForm runs twice per
        /// tick, refreshing the error icons each time.
        /// </summary>
        private void ValidateFormTick(object _sender, EventArgs _e)
        {
            // Check if all user and customer data fields are filled out and valid
            if (ValidateForm())
            {
                // Enabled and captioned only while every field is valid.
                buttonSubmitEmail.Enabled = true;
                buttonSubmitEmail.FlatStyle = FlatStyle.Flat;
                // The caption is restored from resources because the disabled state below blanks
                // it.
                buttonSubmitEmail.Text = GetResourceTextFromControl(buttonSubmitEmail);
            }
            else
            {
                // Invalid input disables the button and clears its caption. Popup style sets it
                // apart from the Flat enabled look.
                buttonSubmitEmail.Enabled = false;
                buttonSubmitEmail.Text = "";
                buttonSubmitEmail.FlatStyle = FlatStyle.Popup;
            }

            // Check if verification email code is correct entered, then user can confirm his data set
            if (ValidateForm() && (textBoxConfirmationCode.Text.Equals(_verificationCode) || (_userEntry != null)))
            {
                // Once verified, the send button is hidden, so no further codes are requested.
                buttonSubmitEmail.Visible = false;
                // The confirm button is enabled only in this branch, so buttonConfirm_Click can
                // start only after validation and verification.
                buttonConfirm.Enabled = true;
                buttonConfirm.Text = GetResourceTextFromControl(buttonConfirm);
                buttonConfirm.FlatStyle = FlatStyle.Flat;
                // Tick for step two.
                pictureBox_verificationOkay.Visible = true;
            }
            else
            {
                // If the code or any field becomes invalid again, confirm is withdrawn on the next
                // tick.
                buttonConfirm.Enabled = false;
                buttonConfirm.Text = "";
                buttonConfirm.FlatStyle = FlatStyle.Popup;
                // For a known user, the tick set on Load stays visible and the send button stays
                // hidden.
                if (_userEntry == null)
                {
                    pictureBox_verificationOkay.Visible = false;
                    buttonSubmitEmail.Visible = true;
                }
            }
        }
    #endregion

    #region[ USER/CUSTOMER Validate Region ]
        /// <summary>
        /// Checks one text box for emptiness and a 99-character limit, then sets or clears its
        /// error text. isValide is only ever set to false, so several calls can share one flag.
        /// </summary>
        private void ValidateStandardTextBox(TextBox Box, string Info, string Error, ref bool isValide)
        {
            // Check if field is empty
            if (String.IsNullOrEmpty(Box.Text))
            {
                // Empty text shows the field-specific hint passed in as Info.
                errorProvider1.SetError(Box, Info);
                isValide = false;
            }
            else if (Box.Text.Count() > 99) // Test if field is too long
            {
                // Count() counts UTF-16 characters, so 99 is the longest accepted value. A
                // 100-character city gets the character-limit error and turns the flag false.
                errorProvider1.SetError(Box, Error);
                isValide = false;
            }
            else
                errorProvider1.SetError(Box, String.Empty);
        }
        
        // Method for validate all inputs in the user and customer datas section.
        private bool ValidateForm()
        {
            // Return
            bool returnValue = true;

        #region[ Customer ]
            // FirstName
            ValidateStandardTextBox(textBoxFirstName, ToolLicenseFormResource.str_ToolLicenseForm_ValidateDataInfoFirstName, ToolLicenseFormResource.str_ToolLicenseForm_ValidateDataErrorCharLimit, ref returnValue);

            // LastName
            ValidateStandardTextBox(textBoxLastName, ToolLicenseFormResource.str_ToolLicenseForm_ValidateDataInfoLastName, ToolLicenseFormResource.str_ToolLicenseForm_ValidateDataErrorCharLimit, ref returnValue);

            // CompanyName
            ValidateStandardTextBox(textBoxCompany, ToolLicenseFormResource.str_ToolLicenseForm_ValidateDataInfoCompanyName, ToolLicenseFormResource.str_ToolLicenseForm_ValidateDataErrorCharLimit, ref returnValue);

            // Address
            ValidateStandardTextBox(textBoxCompanyAddress, ToolLicenseFormResource.str_ToolLicenseForm_ValidateDataInfoCompanyAddress, ToolLicenseFormResource.str_ToolLicenseForm_ValidateDataErrorCharLimit, ref returnValue);

            // ZipCode
            ValidateStandardTextBox(textBoxZip, ToolLicenseFormResource.str_ToolLicenseForm_ValidateDataInfoZipCode, ToolLicenseFormResource.str_ToolLicenseForm_ValidateDataErrorCharLimit, ref returnValue);

            // City
            ValidateStandardTextBox(textBoxCity, ToolLicenseFormResource.str_ToolLicenseForm_ValidateDataInfoCity, ToolLicenseFormResource.str_ToolLicenseForm_ValidateDataErrorCharLimit, ref returnValue);
            
            // Phone
            ValidateStandardTextBox(textBoxTel, ToolLicenseFormResource.str_ToolLicenseForm_ValidateDataInfoPhone, ToolLicenseFormResource.str_ToolLicenseForm_ValidateDataErrorCharLimit, ref returnValue);

            // Country
            if (comboBoxCountrys.SelectedIndex == -1)
            {
                // No selection (index -1) fails the form. Read-only entries always have index 0
                // selected on Load.
                errorProvider1.SetError(comboBoxCountrys, ToolLicenseFormResource.str_ToolLicenseForm_ValidateDataInfoCountry);
                returnValue = false;
            }
            else
            {
                errorProvider1.SetError(comboBoxCountrys, String.Empty);
            }

            // Email
            Regex mailRegex = new Regex(@"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z", RegexOptions.IgnoreCase);
            if (!mailRegex.IsMatch(this.textBoxEmail.Text))
            {
                // A malformed address fails the form and shows the e-mail hint.
                errorProvider1.SetError(textBoxEmail, ToolLicenseFormResource.str_ToolLicenseForm_ValidateDataInfoEmail);
                returnValue = false;
            } 
            else if (textBoxEmail.Text.Count() > 99)
            {
                errorProvider1.SetError(textBoxEmail, ToolLicenseFormResource.str_ToolLicenseForm_ValidateDataErrorCharLimit);
                returnValue = false;
            } 
            else
            {
                // Clears any earlier e-mail error once the address matches.
                errorProvider1.SetError(textBoxEmail, String.Empty);
            }
        #endregion

        #region[ License Terms ]
            // LicenseTerms
            if (!checkBoxAcceptAgb.Checked)
            {
                // The terms box must be ticked, or the form stays invalid and neither button can
                // be enabled.
                errorProvider1.SetError(checkBoxAcceptAgb, ToolLicenseFormResource.str_ToolLicenseForm_ValidateDataInfoAcceptTerms);
                returnValue = false;
            } else {
                // Clears the terms error as soon as the box is ticked.
                errorProvider1.SetError(checkBoxAcceptAgb, String.Empty);
            }
        #endregion

        #region[ License Pool Selection ]
            // ProjectCode
            if (!_projectCodeListFromDb.Contains(textBoxProjectId.Text))
            {
                // A failed match also reveals the question-mark label that explains project codes.
                // Clicking the label hides it again.
                labelQuesttionMarkProjectCode.Visible = true;
                errorProvider1.SetError(textBoxProjectId, ToolLicenseFormResource.str_ToolLicenseForm_ValidateDataInfoProjectCode);
                returnValue = false;
            }
            else
            {
                // An accepted code clears its error, but the question-mark label stays as it is.
                errorProvider1.SetError(textBoxProjectId, String.Empty);
            }

            // SdkLicenseId
            if (_ToolLicFor == ToolLic.SDK)
            {
                // Only the SDK variant requires the id, and it must be one of the free ids
                // gathered on Load.
                if (!_sdkLicIdListFromDb.Contains(textBoxSdkLicenseId.Text))
                {
                    errorProvider1.SetError(textBoxSdkLicenseId, ToolLicenseFormResource.str_ToolLicenseForm_ValidateDataInfoSdkLicenseId);
                    returnValue = false;
                }
                else
                {
                    // Clears the SDK id error once the id is one of the free ids.
                    errorProvider1.SetError(textBoxSdkLicenseId, String.Empty);
                }
            }
        #endregion

            // Return value
            return returnValue;
        }
        /// <summary>
        /// Shows the project code hint on demand, then hides the label until the next failed
        /// validation reveals it.
        /// </summary>
        private void labelQuesttionMarkProjectCode_Click(object _sender, EventArgs _e)
        {
            // Unlike the first-click hint, this one has no owner window and may be shown any
            // number of times.
            MessageBox.Show(ToolLicenseFormResource.str_ToolLicenseForm_ProjectCodeInfoMessageText, ToolLicenseFormResource.str_ToolLicenseForm_ProjectCodeInfoMessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
            labelQuesttionMarkProjectCode.Visible = false;
        }
    #endregion

    #region[ Exe preparation region ]
        // If user wants to confirm...
        private void buttonConfirm_Click(object _sender, EventArgs _e)
        {
            // Validate entries, some of them maybe changed in the mean time (i.e. escape special chars)
            if (!ValidateForm()) return;

            // The button is disabled while the request is being filed and the message boxes run.
            buttonConfirm.Enabled = false;

            // Informs the user that submission starts before the REST calls run.
            MessageBox.Show(ToolLicenseFormResource.str_ToolLicenseForm_StartConformingDataMessageText, ToolLicenseFormResource.str_ToolLicenseForm_StartConformingDataMessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
            
            // Write customers data set into license request table
            bool requestSuccesful = true;
            // Fetches the request whose hostHddId is the dongle-id part and overwrites its fields
            // with the form's current values. It is then posted as new or updated by sequential
            // number. Any exception, including a failed lookup, marks the submission as failed and
            // leaves the dialog open.
            try
            {
                // Check if user has already submitted a request which has to be updated
                LicenseRequest existingRequest = RestDataProvider.Client.Get<LicenseRequest>("hostHddId", UserData.GetPartOfDongleID());

                // Update existing request
                string oldHostHddId = existingRequest.HostHddID;

                // The previous HostHddID is saved before this overwrite because it alone decides
                // between Post and Update below.
                existingRequest.HostHddID = UserData.GetPartOfDongleID();
                // The active network adapter's MAC address is recorded with the request.
                existingRequest.HostMacAddress = HostSystemInfo.GetMacAdressActive();
                existingRequest.FirstName = textBoxFirstName.Text;
                existingRequest.LastName = textBoxLastName.Text;
                existingRequest.CompanyName = textBoxCompany.Text;
                existingRequest.CompanyStreet = textBoxCompanyAddress.Text;
                existingRequest.CompanyZipCode = textBoxZip.Text;
                existingRequest.CompanyCity = textBoxCity.Text;
                // we got old style controls with country name as string (comes from FW)
                if (comboBoxCountrys.Items.Count == 1 && comboBoxCountrys.SelectedIndex == 0)
                    existingRequest.CompanyCountry = (string)comboBoxCountrys.SelectedItem;
                else
                    existingRequest.CompanyCountry = ((ComboBoxCountryObject)this.comboBoxCountrys.SelectedItem).Value.EnglishName;
                // Text is taken as entered. ValidateForm ran at the top of this handler, so every
                // field met its checks at that moment.
                existingRequest.UserEmail = textBoxEmail.Text;
                existingRequest.UserPhone = textBoxTel.Text;
                // The project code passed the exact-match check against the loaded pool codes.
                existingRequest.ProjectCode = textBoxProjectId.Text;
                // The language is the two-letter ISO code of the current thread's culture, for
                // example de for a German culture.
                existingRequest.UserLanguage = Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName;
                // The Windows and mainboard UUIDs are stored so that Load can later find this
                // request by mainboard UUID and accept it only on the same Windows UUID.
                existingRequest.HostWindowsUuid = HostSystemInfo.GetWindowsUuid();
                // Load later queries requests by this mainboard UUID, and this field must be set
                // for that query to match.
                existingRequest.HostMainboardUuid = HostSystemInfo.GetMainboardUuid();

                // Only the SDK variant writes the SDK id. An EnableTool request keeps whatever
                // SdkLicenseId the fetched object had.
                if (_ToolLicFor == ToolLic.SDK)
                    existingRequest.SdkLicenseId = textBoxSdkLicenseId.Text;

                // For an SDK request by a registered user, the existing user id links the new
                // license to that user.
                if ((_userEntry != null) && (_ToolLicFor == ToolLic.SDK))
                {
                    // Taken from the session found on Load, not from the form fields.
                    existingRequest.ExistingUniqueUserId = _userEntry.UniqueUserId;
                }

                // A null or empty stored HostHddID is treated as having no stored request, so a
                // new one is posted.
                if ((oldHostHddId == null) || (oldHostHddId.Equals("")))
                {
                    // Posts the filled object as a new request.
                    RestDataProvider.Client.Post<LicenseRequest>(existingRequest);
                }
                else
                {
                    // Updates the stored request in place, selected by its sequential number.
                    RestDataProvider.Client.Update<LicenseRequest>("sequentialNumber", existingRequest.SequentialNumber, existingRequest);
                }
            }
            catch (Exception)
            {
                // The user sees an error below and can press confirm again once the timer
                // re-enables it.
                requestSuccesful = false;
            }

            // Check if user request was successfull, then close this form and return with success. Othervise leave dialog open.
            if (requestSuccesful)
            {
                // Tick for step three, shown before the mails are sent.
                pictureBox_datasSubmissionOkay.Visible = true;
                
                // Send mail in background to inform user about success and send data set to the FW team
                string MailSubject = ToolLicenseFormResource.str_ToolLicenseForm_RequestCompletedMailSubject;
                string MailHeadline = ToolLicenseFormResource.str_ToolLicenseForm_RequestCompletedMailHeadline;
                // The user's mail body holds the localized text followed by the plain text of the
                // terms shown on the form.
                string MailBody = ToolLicenseFormResource.str_ToolLicenseForm_RequestCompletedMailBody + "\n" + textBoxAgbDisclaimer.Text;
                string MailFooter = "";
                // A notice carrying the entered address goes to a fixed recipient. Its result is
                // ignored, so it cannot change the outcome.
                RestHelperFunc.SendMail("licencemanager@vendor.example", "Neue Lizenzanfrage", "neuer Nutzer:", textBoxEmail.Text, "");
                // The result of the user's confirmation mail only sets the tick again. The dialog
                // closes with OK either way.
                if (RestHelperFunc.SendMail(textBoxEmail.Text, MailSubject, MailHeadline, MailBody, MailFooter))
                {
                    pictureBox_datasSubmissionOkay.Visible = true;
                }
                // Tells the user the request was filed, before the dialog closes.
                MessageBox.Show(ToolLicenseFormResource.str_ToolLicenseForm_RequestCompletedMessageText, ToolLicenseFormResource.str_ToolLicenseForm_RequestCompletedMessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);

                // OK tells the caller that the request was filed.
                DialogResult = DialogResult.OK;
                // Closing ends the dialog with the OK result set on the line above.
                Close();
            }
            else // inform user about failure, he can click cancel or confirm again the send data set
            {
                // On failure the form stays open with the entered data so the user can retry.
                MessageBox.Show(ToolLicenseFormResource.str_ToolLicenseForm_RequestErrorMessageText, ToolLicenseFormResource.str_ToolLicenseForm_RequestErrorMessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            // Button can be only clicked once if successfull
            buttonConfirm.Enabled = true;
        }
    #endregion;
    #region[ Mouse and keyboard interaction ]
        /// <summary>
        /// Cleared on the first click in the project field so the hint is not repeated in this
        /// instance.
        /// </summary>
        private bool _showOnce = true;
        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread, so its handler can touch controls
        /// directly.
        /// </summary>
        private System.Windows.Forms.Timer _timerValidate = new System.Windows.Forms.Timer();
        /// <summary>
        /// Turns the focused text box's text white. textBox_Leave restores the grey set in
        /// InitializeComponent.
        /// </summary>
        private void textBox_Enter(object sender, System.EventArgs e)
        {
            // Wired only to text boxes, so the cast always succeeds.
            var tb = sender as TextBox;
            // Only the text color changes; the background set in InitializeComponent stays.
            tb.ForeColor = System.Drawing.Color.White;
        }

        /// <summary>
        /// Restores the grey text color when focus leaves a text box.
        /// </summary>
        private void textBox_Leave(object sender, System.EventArgs e)
        {
            var tb = sender as TextBox;
            // The same grey that InitializeComponent gives every input box at startup.
            tb.ForeColor = System.Drawing.Color.FromArgb(155, 157, 162); // #9B9DA2
        }

        /// <summary>
        /// Enter in a non-empty text box moves to the next tab stop like Tab does. In an empty box,
        /// Enter is passed on unchanged.
        /// </summary>
        private void textBox_KeyDown(object sender, KeyEventArgs e)
        {
            var tb = sender as TextBox;
            // An empty box keeps focus, so Enter cannot skip past a required field.
            if (e.KeyCode == Keys.Enter && !String.IsNullOrEmpty(tb.Text))
            {
                // The search starts from the box's parent, the table panel, and uses the form's
                // active control as the starting point.
                Control parentControl = tb.Parent;
                // Move forward to the next tab stop like TAB (nested controls, wrap around)
                parentControl.SelectNextControl(this.ActiveControl, true, true, true, true);
                // Marking the key handled stops it from being processed any further.
                e.Handled = true;
                e.SuppressKeyPress = true;  // Handle the KeyDown and Enter Events!
            }
        }

        /// <summary>
        /// The same white highlight as textBox_Enter, for the country list.
        /// </summary>
        private void comboBoxCountrys_Enter(object sender, System.EventArgs e)
        {
            var cb = sender as ComboBox;
            // Wired only to the country combo box, so the cast always succeeds.
            cb.ForeColor = System.Drawing.Color.White;
        }

        /// <summary>
        /// Restores the grey when focus leaves the country list.
        /// </summary>
        private void comboBoxCountrys_Leave(object sender, System.EventArgs e)
        {
            var cb = sender as ComboBox;
            // The same grey as the text boxes use.
            cb.ForeColor = System.Drawing.Color.FromArgb(155, 157, 162);
        }

        /// <summary>
        /// The same Enter-to-advance behavior for the country list. Its Text is empty until an item
        /// is selected.
        /// </summary>
        private void comboBoxCountrys_KeyDown(object sender, KeyEventArgs e)
        {
            var cb = sender as ComboBox;
            // With no country selected, Enter does nothing here.
            if (e.KeyCode == Keys.Enter && !String.IsNullOrEmpty(cb.Text))
            {
                // The search starts from the combo box's parent, the table panel.
                Control parentControl = cb.Parent;
                // Move forward to the next tab stop like TAB (nested controls, wrap around)
                parentControl.SelectNextControl(this.ActiveControl, true, true, true, true);
                // Marking the key handled stops it from being processed any further.
                e.Handled = true;
                e.SuppressKeyPress = true;  // Handle the KeyDown and Enter Events!
            }
        }
    #endregion

        /// <summary>
        /// Skip closes the dialog without an OK result. It is visible only for a new EnableTool
        /// registration.
        /// </summary>
        private void buttonSkip_Click(object sender, EventArgs e)
        {
            // None is set explicitly, so the dialog does not close with the OK result that marks a
            // filed request.
            DialogResult = DialogResult.None;
            // The form closes without filing anything.
            Close();
        }
    #endregion

        /// <summary>
        /// Parses each pool's RequiredEnableToolVersion with the invariant culture and the decimal
        /// point as the only allowed symbol, drops duplicates and returns the smallest value. For
        /// example, 81.0, 80.5 and 81.0 give the list 81.0, 80.5 and the result 80.5.
        /// </summary>
        private double GetOldestEtVersionFromServer(List<AccessControl> AllLicPools)
        {
            // Holds one entry per distinct parsed version.
            List<double> ETVersions = new List<double>();

            // Parse all et version strings (omit errors) a temp array
            foreach (AccessControl ProjectCodeInfo in AllLicPools)
            {
                // Reset for each pool, so a failed parse adds nothing.
                double TempReqETVersion = 0;
                // "80.5" parses, while "80,5", signed values, spaces or exponent forms fail and
                // are skipped.
                if (Double.TryParse(ProjectCodeInfo.RequiredEnableToolVersion, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out TempReqETVersion))
                {
                    // Compares the parsed doubles with ==, so only exactly equal values count as
                    // duplicates.
                    if (!ETVersions.Exists(version => version == TempReqETVersion))
                    {
                        // Only first occurrences reach the list.
                        ETVersions.Add(TempReqETVersion);
                    }
                }
            }

            // Find min value in temp array and return it
            double oldestVersion = ETVersions.DefaultIfEmpty(double.MaxValue).Min();
            // The minimum across all pools. When no pool gives a version, the highest value keeps
            // the form closed as for a tool that is too old.
            return oldestVersion;
        }

        //--------------------------------------------------------------------
        private void DisableEntryFields()
        {
            // Disables both action buttons and every input. Each early return in Load calls this,
            // and the window can still be closed.
            this.buttonConfirm.Enabled = false;
            this.buttonSubmitEmail.Enabled = false;
            this.textBoxFirstName.Enabled = false;
            this.textBoxLastName.Enabled = false;
            this.textBoxCompany.Enabled = false;
            this.textBoxCompanyAddress.Enabled = false;
            this.textBoxZip.Enabled = false;
            this.textBoxCity.Enabled = false;
            this.comboBoxCountrys.Enabled = false;
            this.textBoxEmail.Enabled = false;
            this.textBoxTel.Enabled = false;
            this.textBoxProjectId.Enabled = false;
            this.checkBoxAcceptAgb.Enabled = false;
            this.textBoxConfirmationCode.Enabled = false;
            // The SDK id field is disabled too, even when it is hidden.
            this.textBoxSdkLicenseId.Enabled = false;
        }

        //--------------------------------------------------------------------
        private ComboBoxCountryObject[] GetCountrys()
        {
            // Builds one entry per distinct English region name from all specific cultures, sorted
            // by that name. Cultures that share a region, such as en-US and es-US, yield a single
            // entry.
            List<ComboBoxCountryObject> ComboCountryObjectList = new List<ComboBoxCountryObject>();

            // Holds the distinct regions found so far.
            List<RegionInfo> listRegionInfo = new List<RegionInfo>();
            // Only specific cultures are used, since each one maps to a region.
            foreach (CultureInfo ci in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
            {
                // The region comes from the culture's name, which custom cultures without an own
                // LCID have too. Duplicates are filtered by English name with a linear scan, so the
                // work grows with the square of the culture count.
                RegionInfo country = new RegionInfo(ci.Name);
                if (listRegionInfo.Where(p => p.EnglishName == country.EnglishName).Count() == 0)
                    listRegionInfo.Add(country);
            }

            // Sorted by English name, which is also the text buttonConfirm_Click writes into the
            // request.
            List<RegionInfo> Sorting = listRegionInfo.OrderBy(p => p.EnglishName).ToList();
            foreach (var tmp in Sorting)
                ComboCountryObjectList.Add(new ComboBoxCountryObject(tmp));

            // The array is handed to Items.AddRange on Load.
            return ComboCountryObjectList.ToArray();
        }


        #region[ GUI InitializeComponent ]
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose (bool disposing)
        {
            // components owns items such as errorProvider1. Disposing it releases them when the
            // form is disposed.
            if (disposing && components != null) {
                components.Dispose ();
            }
            // The validation timer is not in components, so it is stopped and released here.
            if (disposing)
                _timerValidate.Dispose();

            // The base call disposes the form and the controls it holds.
            base.Dispose (disposing);
        }

        /// <summary>
        /// Container passed to the ErrorProvider constructor, so Dispose releases it together with
        /// the form.
        /// </summary>
        System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code
        /// <summary>
        /// Creates every control, applies localized layout and text from the form's resources,
        /// wires the handlers and places the controls in tableLayoutPanel1. Layout stays suspended
        /// for the whole setup.
        /// </summary>
        void InitializeComponent ()
        {
            // The container must exist before the ErrorProvider is created with it.
            this.components = new System.ComponentModel.Container();
			// ApplyResources reads each control's localized properties using the control's name as
			// the key prefix.
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolLicenseForm));
			// The single error provider whose icons ValidateForm sets and clears on every field.
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
			this.comboBoxCountrys = new System.Windows.Forms.ComboBox();
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
			this.labelLastName = new System.Windows.Forms.Label();
			this.textBoxLastName = new System.Windows.Forms.TextBox();
			this.labelFirstName = new System.Windows.Forms.Label();
			this.textBoxFirstName = new System.Windows.Forms.TextBox();
			this.labelCompanyName = new System.Windows.Forms.Label();
			this.textBoxCompany = new System.Windows.Forms.TextBox();
			this.labelAddress = new System.Windows.Forms.Label();
			this.textBoxCompanyAddress = new System.Windows.Forms.TextBox();
			this.labelZipCode = new System.Windows.Forms.Label();
			this.textBoxZip = new System.Windows.Forms.TextBox();
			this.labelCity = new System.Windows.Forms.Label();
			this.textBoxCity = new System.Windows.Forms.TextBox();
			this.labelCountry = new System.Windows.Forms.Label();
			this.labelMailAddress = new System.Windows.Forms.Label();
			this.textBoxEmail = new System.Windows.Forms.TextBox();
			this.labelPhoneNumber = new System.Windows.Forms.Label();
			this.textBoxTel = new System.Windows.Forms.TextBox();
			this.labelProjectCode = new System.Windows.Forms.Label();
			this.textBoxProjectId = new System.Windows.Forms.TextBox();
			this.labelSdkLicenseId = new System.Windows.Forms.Label();
			this.textBoxSdkLicenseId = new System.Windows.Forms.TextBox();
			this.textBoxAgbDisclaimer = new System.Windows.Forms.RichTextBox();
			this.labelMIVALIA = new System.Windows.Forms.Label();
			this.checkBoxAcceptAgb = new System.Windows.Forms.CheckBox();
			this.labelRegistrationStep1 = new System.Windows.Forms.Label();
			this.buttonSubmitEmail = new System.Windows.Forms.Button();
			this.pictureBox_MailSendOkay = new System.Windows.Forms.PictureBox();
			this.labelRegistrationStep2 = new System.Windows.Forms.Label();
			this.textBoxConfirmationCode = new System.Windows.Forms.TextBox();
			this.pictureBox_verificationOkay = new System.Windows.Forms.PictureBox();
			this.labelRegistrationStep3 = new System.Windows.Forms.Label();
			this.buttonConfirm = new System.Windows.Forms.Button();
			this.pictureBox_datasSubmissionOkay = new System.Windows.Forms.PictureBox();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.labelQuesttionMarkProjectCode = new System.Windows.Forms.Label();
			this.buttonSkip = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox_MailSendOkay)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox_verificationOkay)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox_datasSubmissionOkay)).BeginInit();
			// Suspending layout while controls are added avoids repeated relayout. ResumeLayout at
			// the end applies it once.
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			// 
			// comboBoxCountrys
			// 
			this.comboBoxCountrys.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			// Auto-complete searches the list items, and DropDownList forbids free text, so only a
			// listed country can be chosen.
			this.comboBoxCountrys.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			// The same background color as the form itself, set at the end of this method.
			this.comboBoxCountrys.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(56)))), ((int)(((byte)(60)))), ((int)(((byte)(69)))));
			resources.ApplyResources(this.comboBoxCountrys, "comboBoxCountrys");
			this.comboBoxCountrys.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxCountrys.ForeColor = System.Drawing.Color.White;
			this.comboBoxCountrys.FormattingEnabled = true;
			// The error icon's position beside the country list comes from resources.
			this.errorProvider1.SetIconAlignment(this.comboBoxCountrys, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("comboBoxCountrys.IconAlignment"))));
			this.comboBoxCountrys.Name = "comboBoxCountrys";
			// The country list has its own Enter, KeyDown and Leave handlers, matching the text
			// box ones.
			this.comboBoxCountrys.Enter += new System.EventHandler(this.comboBoxCountrys_Enter);
			this.comboBoxCountrys.KeyDown += new System.Windows.Forms.KeyEventHandler(this.comboBoxCountrys_KeyDown);
			this.comboBoxCountrys.Leave += new System.EventHandler(this.comboBoxCountrys_Leave);
			// 
			// helpProvider1
			// 
			resources.ApplyResources(this.helpProvider1, "helpProvider1");
			// 
			// labelLastName
			// 
			resources.ApplyResources(this.labelLastName, "labelLastName");
			this.labelLastName.ForeColor = System.Drawing.Color.White;
			this.labelLastName.Name = "labelLastName";
			// Whether help is shown for each control is read from resources.
			this.helpProvider1.SetShowHelp(this.labelLastName, ((bool)(resources.GetObject("labelLastName.ShowHelp"))));
			// 
			// textBoxLastName
			// 
			this.textBoxLastName.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(56)))), ((int)(((byte)(60)))), ((int)(((byte)(69)))));
			resources.ApplyResources(this.textBoxLastName, "textBoxLastName");
			// The grey inactive foreground, which textBox_Leave restores after each edit.
			this.textBoxLastName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(155)))), ((int)(((byte)(157)))), ((int)(((byte)(162)))));
			this.textBoxLastName.Name = "textBoxLastName";
			this.helpProvider1.SetShowHelp(this.textBoxLastName, ((bool)(resources.GetObject("textBoxLastName.ShowHelp"))));
			// Every text box shares the same Enter, Leave and KeyDown handlers.
			this.textBoxLastName.Enter += new System.EventHandler(this.textBox_Enter);
			this.textBoxLastName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
			this.textBoxLastName.Leave += new System.EventHandler(this.textBox_Leave);
			// 
			// labelFirstName
			// 
			resources.ApplyResources(this.labelFirstName, "labelFirstName");
			this.labelFirstName.ForeColor = System.Drawing.Color.White;
			this.labelFirstName.Name = "labelFirstName";
			this.helpProvider1.SetShowHelp(this.labelFirstName, ((bool)(resources.GetObject("labelFirstName.ShowHelp"))));
			// 
			// textBoxFirstName
			// 
			this.textBoxFirstName.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(56)))), ((int)(((byte)(60)))), ((int)(((byte)(69)))));
			resources.ApplyResources(this.textBoxFirstName, "textBoxFirstName");
			this.textBoxFirstName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(155)))), ((int)(((byte)(157)))), ((int)(((byte)(162)))));
			this.textBoxFirstName.Name = "textBoxFirstName";
			this.helpProvider1.SetShowHelp(this.textBoxFirstName, ((bool)(resources.GetObject("textBoxFirstName.ShowHelp"))));
			this.textBoxFirstName.Enter += new System.EventHandler(this.textBox_Enter);
			this.textBoxFirstName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
			this.textBoxFirstName.Leave += new System.EventHandler(this.textBox_Leave);
			// 
			// labelCompanyName
			// 
			resources.ApplyResources(this.labelCompanyName, "labelCompanyName");
			this.labelCompanyName.ForeColor = System.Drawing.Color.White;
			this.labelCompanyName.Name = "labelCompanyName";
			this.helpProvider1.SetShowHelp(this.labelCompanyName, ((bool)(resources.GetObject("labelCompanyName.ShowHelp"))));
			// 
			// textBoxCompany
			// 
			this.textBoxCompany.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(56)))), ((int)(((byte)(60)))), ((int)(((byte)(69)))));
			resources.ApplyResources(this.textBoxCompany, "textBoxCompany");
			this.textBoxCompany.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(155)))), ((int)(((byte)(157)))), ((int)(((byte)(162)))));
			this.textBoxCompany.Name = "textBoxCompany";
			this.helpProvider1.SetShowHelp(this.textBoxCompany, ((bool)(resources.GetObject("textBoxCompany.ShowHelp"))));
			this.textBoxCompany.Enter += new System.EventHandler(this.textBox_Enter);
			this.textBoxCompany.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
			this.textBoxCompany.Leave += new System.EventHandler(this.textBox_Leave);
			// 
			// labelAddress
			// 
			resources.ApplyResources(this.labelAddress, "labelAddress");
			this.labelAddress.ForeColor = System.Drawing.Color.White;
			this.labelAddress.Name = "labelAddress";
			this.helpProvider1.SetShowHelp(this.labelAddress, ((bool)(resources.GetObject("labelAddress.ShowHelp"))));
			// 
			// textBoxCompanyAddress
			// 
			this.textBoxCompanyAddress.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(56)))), ((int)(((byte)(60)))), ((int)(((byte)(69)))));
			resources.ApplyResources(this.textBoxCompanyAddress, "textBoxCompanyAddress");
			this.textBoxCompanyAddress.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(155)))), ((int)(((byte)(157)))), ((int)(((byte)(162)))));
			this.textBoxCompanyAddress.Name = "textBoxCompanyAddress";
			this.helpProvider1.SetShowHelp(this.textBoxCompanyAddress, ((bool)(resources.GetObject("textBoxCompanyAddress.ShowHelp"))));
			this.textBoxCompanyAddress.Enter += new System.EventHandler(this.textBox_Enter);
			this.textBoxCompanyAddress.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
			this.textBoxCompanyAddress.Leave += new System.EventHandler(this.textBox_Leave);
			// 
			// labelZipCode
			// 
			resources.ApplyResources(this.labelZipCode, "labelZipCode");
			this.labelZipCode.ForeColor = System.Drawing.Color.White;
			this.labelZipCode.Name = "labelZipCode";
			this.helpProvider1.SetShowHelp(this.labelZipCode, ((bool)(resources.GetObject("labelZipCode.ShowHelp"))));
			// 
			// textBoxZip
			// 
			this.textBoxZip.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(56)))), ((int)(((byte)(60)))), ((int)(((byte)(69)))));
			resources.ApplyResources(this.textBoxZip, "textBoxZip");
			this.textBoxZip.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(155)))), ((int)(((byte)(157)))), ((int)(((byte)(162)))));
			this.textBoxZip.Name = "textBoxZip";
			this.helpProvider1.SetShowHelp(this.textBoxZip, ((bool)(resources.GetObject("textBoxZip.ShowHelp"))));
			this.textBoxZip.Enter += new System.EventHandler(this.textBox_Enter);
			this.textBoxZip.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
			this.textBoxZip.Leave += new System.EventHandler(this.textBox_Leave);
			// 
			// labelCity
			// 
			resources.ApplyResources(this.labelCity, "labelCity");
			this.labelCity.ForeColor = System.Drawing.Color.White;
			this.labelCity.Name = "labelCity";
			this.helpProvider1.SetShowHelp(this.labelCity, ((bool)(resources.GetObject("labelCity.ShowHelp"))));
			// 
			// textBoxCity
			// 
			this.textBoxCity.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(56)))), ((int)(((byte)(60)))), ((int)(((byte)(69)))));
			resources.ApplyResources(this.textBoxCity, "textBoxCity");
			this.textBoxCity.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(155)))), ((int)(((byte)(157)))), ((int)(((byte)(162)))));
			this.textBoxCity.Name = "textBoxCity";
			this.helpProvider1.SetShowHelp(this.textBoxCity, ((bool)(resources.GetObject("textBoxCity.ShowHelp"))));
			this.textBoxCity.Enter += new System.EventHandler(this.textBox_Enter);
			this.textBoxCity.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
			this.textBoxCity.Leave += new System.EventHandler(this.textBox_Leave);
			// 
			// labelCountry
			// 
			resources.ApplyResources(this.labelCountry, "labelCountry");
			this.labelCountry.ForeColor = System.Drawing.Color.White;
			this.labelCountry.Name = "labelCountry";
			this.helpProvider1.SetShowHelp(this.labelCountry, ((bool)(resources.GetObject("labelCountry.ShowHelp"))));
			// 
			// labelMailAddress
			// 
			resources.ApplyResources(this.labelMailAddress, "labelMailAddress");
			this.labelMailAddress.ForeColor = System.Drawing.Color.White;
			this.labelMailAddress.Name = "labelMailAddress";
			this.helpProvider1.SetShowHelp(this.labelMailAddress, ((bool)(resources.GetObject("labelMailAddress.ShowHelp"))));
			// 
			// textBoxEmail
			// 
			this.textBoxEmail.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(56)))), ((int)(((byte)(60)))), ((int)(((byte)(69)))));
			resources.ApplyResources(this.textBoxEmail, "textBoxEmail");
			this.textBoxEmail.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(155)))), ((int)(((byte)(157)))), ((int)(((byte)(162)))));
			this.textBoxEmail.Name = "textBoxEmail";
			this.helpProvider1.SetShowHelp(this.textBoxEmail, ((bool)(resources.GetObject("textBoxEmail.ShowHelp"))));
			this.textBoxEmail.Enter += new System.EventHandler(this.textBox_Enter);
			this.textBoxEmail.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
			this.textBoxEmail.Leave += new System.EventHandler(this.textBox_Leave);
			// 
			// labelPhoneNumber
			// 
			resources.ApplyResources(this.labelPhoneNumber, "labelPhoneNumber");
			this.labelPhoneNumber.ForeColor = System.Drawing.Color.White;
			this.labelPhoneNumber.Name = "labelPhoneNumber";
			this.helpProvider1.SetShowHelp(this.labelPhoneNumber, ((bool)(resources.GetObject("labelPhoneNumber.ShowHelp"))));
			// 
			// textBoxTel
			// 
			this.textBoxTel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(56)))), ((int)(((byte)(60)))), ((int)(((byte)(69)))));
			resources.ApplyResources(this.textBoxTel, "textBoxTel");
			this.textBoxTel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(155)))), ((int)(((byte)(157)))), ((int)(((byte)(162)))));
			this.textBoxTel.Name = "textBoxTel";
			this.helpProvider1.SetShowHelp(this.textBoxTel, ((bool)(resources.GetObject("textBoxTel.ShowHelp"))));
			this.textBoxTel.Enter += new System.EventHandler(this.textBox_Enter);
			this.textBoxTel.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
			this.textBoxTel.Leave += new System.EventHandler(this.textBox_Leave);
			// 
			// labelProjectCode
			// 
			resources.ApplyResources(this.labelProjectCode, "labelProjectCode");
			this.labelProjectCode.ForeColor = System.Drawing.Color.White;
			this.labelProjectCode.Name = "labelProjectCode";
			this.helpProvider1.SetShowHelp(this.labelProjectCode, ((bool)(resources.GetObject("labelProjectCode.ShowHelp"))));
			// 
			// textBoxProjectId
			// 
			this.textBoxProjectId.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(56)))), ((int)(((byte)(60)))), ((int)(((byte)(69)))));
			resources.ApplyResources(this.textBoxProjectId, "textBoxProjectId");
			this.textBoxProjectId.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(155)))), ((int)(((byte)(157)))), ((int)(((byte)(162)))));
			this.textBoxProjectId.Name = "textBoxProjectId";
			this.helpProvider1.SetShowHelp(this.textBoxProjectId, ((bool)(resources.GetObject("textBoxProjectId.ShowHelp"))));
			// Only the project field also has a Click handler, which shows the one-time hint.
			this.textBoxProjectId.Click += new System.EventHandler(this.ProjectTextBox_Click);
			this.textBoxProjectId.Enter += new System.EventHandler(this.textBox_Enter);
			this.textBoxProjectId.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
			this.textBoxProjectId.Leave += new System.EventHandler(this.textBox_Leave);
			// 
			// labelSdkLicenseId
			// 
			resources.ApplyResources(this.labelSdkLicenseId, "labelSdkLicenseId");
			this.labelSdkLicenseId.ForeColor = System.Drawing.Color.White;
			this.labelSdkLicenseId.Name = "labelSdkLicenseId";
			this.helpProvider1.SetShowHelp(this.labelSdkLicenseId, ((bool)(resources.GetObject("labelSdkLicenseId.ShowHelp"))));
			// 
			// textBoxSdkLicenseId
			// 
			this.textBoxSdkLicenseId.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(56)))), ((int)(((byte)(60)))), ((int)(((byte)(69)))));
			resources.ApplyResources(this.textBoxSdkLicenseId, "textBoxSdkLicenseId");
			this.textBoxSdkLicenseId.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(155)))), ((int)(((byte)(157)))), ((int)(((byte)(162)))));
			this.textBoxSdkLicenseId.Name = "textBoxSdkLicenseId";
			this.helpProvider1.SetShowHelp(this.textBoxSdkLicenseId, ((bool)(resources.GetObject("textBoxSdkLicenseId.ShowHelp"))));
			this.textBoxSdkLicenseId.Enter += new System.EventHandler(this.textBox_Enter);
			this.textBoxSdkLicenseId.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
			this.textBoxSdkLicenseId.Leave += new System.EventHandler(this.textBox_Leave);
			// 
			// textBoxAgbDisclaimer
			// 
			this.textBoxAgbDisclaimer.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(205)))), ((int)(((byte)(206)))), ((int)(((byte)(208)))));
			// The terms box spans two table columns.
			this.tableLayoutPanel1.SetColumnSpan(this.textBoxAgbDisclaimer, 2);
			// URL detection is off, so addresses in the terms text are not turned into links.
			this.textBoxAgbDisclaimer.DetectUrls = false;
			resources.ApplyResources(this.textBoxAgbDisclaimer, "textBoxAgbDisclaimer");
			this.textBoxAgbDisclaimer.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(56)))), ((int)(((byte)(60)))), ((int)(((byte)(69)))));
			this.textBoxAgbDisclaimer.Name = "textBoxAgbDisclaimer";
			// Read-only, so the terms cannot be edited. The confirmation mail copies this box's
			// plain text.
			this.textBoxAgbDisclaimer.ReadOnly = true;
			this.helpProvider1.SetShowHelp(this.textBoxAgbDisclaimer, ((bool)(resources.GetObject("textBoxAgbDisclaimer.ShowHelp"))));
			// 
			// labelMIVALIA
			// 
			resources.ApplyResources(this.labelMIVALIA, "labelMIVALIA");
			this.tableLayoutPanel1.SetColumnSpan(this.labelMIVALIA, 2);
			this.labelMIVALIA.ForeColor = System.Drawing.Color.White;
			this.labelMIVALIA.Name = "labelMIVALIA";
			this.helpProvider1.SetShowHelp(this.labelMIVALIA, ((bool)(resources.GetObject("labelMIVALIA.ShowHelp"))));
			// 
			// checkBoxAcceptAgb
			// 
			resources.ApplyResources(this.checkBoxAcceptAgb, "checkBoxAcceptAgb");
			this.checkBoxAcceptAgb.ForeColor = System.Drawing.Color.White;
			this.checkBoxAcceptAgb.Name = "checkBoxAcceptAgb";
			this.helpProvider1.SetShowHelp(this.checkBoxAcceptAgb, ((bool)(resources.GetObject("checkBoxAcceptAgb.ShowHelp"))));
			// 
			// labelRegistrationStep1
			// 
			resources.ApplyResources(this.labelRegistrationStep1, "labelRegistrationStep1");
			this.labelRegistrationStep1.ForeColor = System.Drawing.Color.White;
			this.labelRegistrationStep1.Name = "labelRegistrationStep1";
			this.helpProvider1.SetShowHelp(this.labelRegistrationStep1, ((bool)(resources.GetObject("labelRegistrationStep1.ShowHelp"))));
			// 
			// buttonSubmitEmail
			// 
			resources.ApplyResources(this.buttonSubmitEmail, "buttonSubmitEmail");
			// The accent foreground shared by the confirm button and the question-mark label.
			this.buttonSubmitEmail.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(178)))), ((int)(((byte)(0)))));
			this.buttonSubmitEmail.Name = "buttonSubmitEmail";
			this.helpProvider1.SetShowHelp(this.buttonSubmitEmail, ((bool)(resources.GetObject("buttonSubmitEmail.ShowHelp"))));
			// The send button's only handler; the timer controls whether it is enabled.
			this.buttonSubmitEmail.Click += new System.EventHandler(this.buttonSubmitEmail_Click);
			// 
			// pictureBox_MailSendOkay
			// 
			resources.ApplyResources(this.pictureBox_MailSendOkay, "pictureBox_MailSendOkay");
			this.pictureBox_MailSendOkay.Name = "pictureBox_MailSendOkay";
			this.helpProvider1.SetShowHelp(this.pictureBox_MailSendOkay, ((bool)(resources.GetObject("pictureBox_MailSendOkay.ShowHelp"))));
			// Picture boxes are not tab stops, so Tab and ProcessTabKey skip them.
			this.pictureBox_MailSendOkay.TabStop = false;
			// 
			// labelRegistrationStep2
			// 
			resources.ApplyResources(this.labelRegistrationStep2, "labelRegistrationStep2");
			this.labelRegistrationStep2.ForeColor = System.Drawing.Color.White;
			this.labelRegistrationStep2.Name = "labelRegistrationStep2";
			this.helpProvider1.SetShowHelp(this.labelRegistrationStep2, ((bool)(resources.GetObject("labelRegistrationStep2.ShowHelp"))));
			// 
			// textBoxConfirmationCode
			// 
			this.textBoxConfirmationCode.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(56)))), ((int)(((byte)(60)))), ((int)(((byte)(69)))));
			resources.ApplyResources(this.textBoxConfirmationCode, "textBoxConfirmationCode");
			this.textBoxConfirmationCode.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(155)))), ((int)(((byte)(157)))), ((int)(((byte)(162)))));
			this.textBoxConfirmationCode.Name = "textBoxConfirmationCode";
			this.helpProvider1.SetShowHelp(this.textBoxConfirmationCode, ((bool)(resources.GetObject("textBoxConfirmationCode.ShowHelp"))));
			this.textBoxConfirmationCode.Enter += new System.EventHandler(this.textBox_Enter);
			this.textBoxConfirmationCode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
			this.textBoxConfirmationCode.Leave += new System.EventHandler(this.textBox_Leave);
			// 
			// pictureBox_verificationOkay
			// 
			resources.ApplyResources(this.pictureBox_verificationOkay, "pictureBox_verificationOkay");
			this.pictureBox_verificationOkay.Name = "pictureBox_verificationOkay";
			this.helpProvider1.SetShowHelp(this.pictureBox_verificationOkay, ((bool)(resources.GetObject("pictureBox_verificationOkay.ShowHelp"))));
			this.pictureBox_verificationOkay.TabStop = false;
			// 
			// labelRegistrationStep3
			// 
			resources.ApplyResources(this.labelRegistrationStep3, "labelRegistrationStep3");
			this.labelRegistrationStep3.ForeColor = System.Drawing.Color.White;
			this.labelRegistrationStep3.Name = "labelRegistrationStep3";
			this.helpProvider1.SetShowHelp(this.labelRegistrationStep3, ((bool)(resources.GetObject("labelRegistrationStep3.ShowHelp"))));
			// 
			// buttonConfirm
			// 
			resources.ApplyResources(this.buttonConfirm, "buttonConfirm");
			this.buttonConfirm.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(178)))), ((int)(((byte)(0)))));
			this.buttonConfirm.Name = "buttonConfirm";
			this.helpProvider1.SetShowHelp(this.buttonConfirm, ((bool)(resources.GetObject("buttonConfirm.ShowHelp"))));
			// The confirm button's only handler. It can fire only while the timer keeps the button
			// enabled.
			this.buttonConfirm.Click += new System.EventHandler(this.buttonConfirm_Click);
			// 
			// pictureBox_datasSubmissionOkay
			// 
			resources.ApplyResources(this.pictureBox_datasSubmissionOkay, "pictureBox_datasSubmissionOkay");
			this.pictureBox_datasSubmissionOkay.Name = "pictureBox_datasSubmissionOkay";
			this.helpProvider1.SetShowHelp(this.pictureBox_datasSubmissionOkay, ((bool)(resources.GetObject("pictureBox_datasSubmissionOkay.ShowHelp"))));
			this.pictureBox_datasSubmissionOkay.TabStop = false;
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			// Controls.Add takes a control, a column and a row. For example, the confirm button
			// sits in column 2, row 18, with its step label in column 1 and its tick in column 4;
			// rows 16 to 18 hold the three registration steps.
			this.tableLayoutPanel1.Controls.Add(this.pictureBox_datasSubmissionOkay, 4, 18);
			this.tableLayoutPanel1.Controls.Add(this.buttonConfirm, 2, 18);
			this.tableLayoutPanel1.Controls.Add(this.labelRegistrationStep3, 1, 18);
			this.tableLayoutPanel1.Controls.Add(this.pictureBox_verificationOkay, 4, 17);
			this.tableLayoutPanel1.Controls.Add(this.textBoxConfirmationCode, 2, 17);
			this.tableLayoutPanel1.Controls.Add(this.labelRegistrationStep2, 1, 17);
			this.tableLayoutPanel1.Controls.Add(this.pictureBox_MailSendOkay, 4, 16);
			this.tableLayoutPanel1.Controls.Add(this.buttonSubmitEmail, 2, 16);
			this.tableLayoutPanel1.Controls.Add(this.labelRegistrationStep1, 1, 16);
			this.tableLayoutPanel1.Controls.Add(this.checkBoxAcceptAgb, 2, 15);
			this.tableLayoutPanel1.Controls.Add(this.labelMIVALIA, 1, 1);
			// The terms box starts at column 1, row 14 and spans two columns.
			this.tableLayoutPanel1.Controls.Add(this.textBoxAgbDisclaimer, 1, 14);
			this.tableLayoutPanel1.Controls.Add(this.textBoxSdkLicenseId, 2, 13);
			this.tableLayoutPanel1.Controls.Add(this.labelSdkLicenseId, 1, 13);
			this.tableLayoutPanel1.Controls.Add(this.textBoxProjectId, 2, 12);
			this.tableLayoutPanel1.Controls.Add(this.labelProjectCode, 1, 12);
			this.tableLayoutPanel1.Controls.Add(this.textBoxTel, 2, 10);
			this.tableLayoutPanel1.Controls.Add(this.labelPhoneNumber, 1, 10);
			this.tableLayoutPanel1.Controls.Add(this.textBoxEmail, 2, 9);
			this.tableLayoutPanel1.Controls.Add(this.labelMailAddress, 1, 9);
			this.tableLayoutPanel1.Controls.Add(this.labelCountry, 1, 8);
			this.tableLayoutPanel1.Controls.Add(this.textBoxCity, 2, 7);
			this.tableLayoutPanel1.Controls.Add(this.labelCity, 1, 7);
			this.tableLayoutPanel1.Controls.Add(this.textBoxZip, 2, 6);
			this.tableLayoutPanel1.Controls.Add(this.labelZipCode, 1, 6);
			this.tableLayoutPanel1.Controls.Add(this.textBoxCompanyAddress, 2, 5);
			this.tableLayoutPanel1.Controls.Add(this.labelAddress, 1, 5);
			this.tableLayoutPanel1.Controls.Add(this.textBoxCompany, 2, 4);
			this.tableLayoutPanel1.Controls.Add(this.labelCompanyName, 1, 4);
			this.tableLayoutPanel1.Controls.Add(this.textBoxFirstName, 2, 2);
			this.tableLayoutPanel1.Controls.Add(this.labelFirstName, 1, 2);
			this.tableLayoutPanel1.Controls.Add(this.textBoxLastName, 2, 3);
			this.tableLayoutPanel1.Controls.Add(this.labelLastName, 1, 3);
			// The question mark sits beside the project field in column 4, row 12.
			this.tableLayoutPanel1.Controls.Add(this.labelQuesttionMarkProjectCode, 4, 12);
			this.tableLayoutPanel1.Controls.Add(this.comboBoxCountrys, 2, 8);
			// The skip button sits alone in row 20.
			this.tableLayoutPanel1.Controls.Add(this.buttonSkip, 2, 20);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// labelQuesttionMarkProjectCode
			// 
			resources.ApplyResources(this.labelQuesttionMarkProjectCode, "labelQuesttionMarkProjectCode");
			this.labelQuesttionMarkProjectCode.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(178)))), ((int)(((byte)(0)))));
			this.labelQuesttionMarkProjectCode.Name = "labelQuesttionMarkProjectCode";
			// Clicking the question mark shows the project code hint and hides the label.
			this.labelQuesttionMarkProjectCode.Click += new System.EventHandler(this.labelQuesttionMarkProjectCode_Click);
			// 
			// buttonSkip
			// 
			resources.ApplyResources(this.buttonSkip, "buttonSkip");
			this.buttonSkip.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(155)))), ((int)(((byte)(157)))), ((int)(((byte)(162)))));
			this.buttonSkip.Name = "buttonSkip";
			this.buttonSkip.UseVisualStyleBackColor = true;
			this.buttonSkip.Click += new System.EventHandler(this.buttonSkip_Click);
			// 
			// ToolLicenseForm
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			// The "$this" key applies the form-level resources, such as size and caption.
			resources.ApplyResources(this, "$this");
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(56)))), ((int)(((byte)(60)))), ((int)(((byte)(69)))));
			this.Controls.Add(this.tableLayoutPanel1);
			// The help keyword and navigator for the form itself come from resources.
			this.helpProvider1.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
			// Only the close box remains in the title bar.
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ToolLicenseForm";
			this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			// Load runs when the form is first shown, after the constructor has already enabled
			// the timer.
			this.Load += new System.EventHandler(this.ToolLicenseForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox_MailSendOkay)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox_verificationOkay)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox_datasSubmissionOkay)).EndInit();
			// The table's layout resumes without an immediate pass, then PerformLayout lays out
			// all rows at once.
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			// Form layout resumes last, after every control is in place.
			this.ResumeLayout(false);

        }
        #endregion
        #endregion
    }
}
