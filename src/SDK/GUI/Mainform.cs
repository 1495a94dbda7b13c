/*
 * The main window. When it is first shown it refuses a second running copy, checks the licence
 * (opening the registration dialog for a device without licence data) and offers an update. Its
 * tabs create and open projects, pick the framework's modules, hold the Keil path and the usage
 * statistics setting, start and cancel the release build, and show the SDK, licence and framework
 * information. Errors of the SDK's own kind are shown, not thrown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ToolLicenseModule;
using UserDataManagement;

namespace SDK.GUI
{
    /// <summary>
    /// The window keeps no project state of its own: each tab reads Program.settings,
    /// Properties.Settings.Default, UserData.Data or BuildManager.Manager, and ShowProject runs
    /// again after every action that can change the loaded project so that the label, module list
    /// and information tab catch up.
    /// </summary>
    internal class Mainform : Form
    {
        /// <summary>
        /// Stays null until CheckForUpdate has run, and is kept as a field so that the cancel
        /// button reaches the same download whose events fill the Information tab.
        /// </summary>
        private ToolUpdate toolUpdate;

        public Mainform()
        {
            InitializeComponent();
            // Both handlers write to controls. They are attached here, before the window is shown,
            // and are detached again in Dispose.
            BuildManager.Manager.BuildProcessWorker.ProgressChanged += BuildProcessWorker_ProgressChanged;
            BuildManager.Manager.BuildProcessWorker.RunWorkerCompleted += BuildProcessWorker_RunWorkerCompleted;
        }

        /// <summary>
        /// The build manager outlives the window, so the window stops listening to it when it goes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            BuildManager.Manager.BuildProcessWorker.ProgressChanged -= BuildProcessWorker_ProgressChanged;
            BuildManager.Manager.BuildProcessWorker.RunWorkerCompleted -= BuildProcessWorker_RunWorkerCompleted;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Nothing past the licence check runs unless the check passes; every refusal closes the
        /// window and so ends the program. It runs once: Mono raises Shown again when the window
        /// comes back from behind a sub-dialog.
        /// </summary>
        private void Mainform_Shown(object sender, EventArgs e)
        {
            Shown -= Mainform_Shown;
            // CheckStart shows the registration dialog or an error box itself before it returns
            // false, so nothing more needs to be shown here.
            if (!CheckStart())
            {
                Close();
                return;
            }

            // Runs only after CheckStart has returned true, so the update check always follows a
            // successful InitModule call on the same UserData.Data.
            CheckForUpdate();

            string lastProject = Properties.Settings.Default.LastUsedProjectFile;
            // A saved path whose file has since been moved or deleted is skipped quietly, so
            // startup goes on with no project loaded.
            if (!string.IsNullOrEmpty(lastProject) && File.Exists(lastProject))
            {
                // OpenProject shows an SdkException in a box instead of throwing, so a broken last
                // project does not stop the tabs below from being filled.
                OpenProject(lastProject);
            }
            // ShowSettings must come first: it fills the framework list, and ShowProject then
            // fills the project label, the modules and the information text.
            ShowSettings();
            ShowProject();
        }

        /// <summary>
        /// Returns true only for a single running copy with a valid licence.
        /// </summary>
        internal bool CheckStart()
        {
            // Checked before the licence module, so a second copy never calls InitModule.
            if (Program.MultiInstanceRunning)
            {
                ShowError(new SdkException(SdkException.ErrorTypes.MultiInstanceError));
                return false;
            }

            UserData.LicenseResponse response;
            // A false result leaves the reason in response, and the two branches below choose from
            // its flags.
            if (UserData.Data.InitModule(Program.MinReqSessionSetupVersion, Program.Version, UserData.SoftwareType.SDK, Program.sessionSetupPath, out response))
            {
                return true;
            }

            // HasFlag treats response as a set of flags, so LIC_MISSING is found even when other
            // bits are set. Any other refusal falls through to UsageDenied.
            if (response.HasFlag(UserData.LicenseResponse.LIC_MISSING))
            {
                // The method returns false even after OK, because the request still has to be
                // accepted; this run of the program ends either way.
                if (Program.ShowSubform(this, new ToolLicenseForm(ToolLicenseForm.ToolLic.SDK)) == DialogResult.OK)
                {
                    SdkMessageBox.Show("Your licence request was sent. The SDK can be used once the vendor has accepted it.", "Licence request");
                }
                else
                {
                    ShowError(new SdkException(SdkException.ErrorTypes.LicenseError_RegistrationSkipped));
                }
                return false;
            }

            // response.ToString() supplies the flag names as the error's detail text.
            ShowError(new SdkException(SdkException.ErrorTypes.LicenseError_UsageDenied, response.ToString()));
            return false;
        }

        /// <summary>
        /// A forced update that the user declines closes the program.
        /// </summary>
        private void CheckForUpdate()
        {
            bool forceUpdate;
            string releaseNotes;
            toolUpdate = new ToolUpdate(UserData.Data);
            // When no update is found no handlers are attached, and the cancel-download button
            // keeps the disabled state that InitializeComponent gave it.
            if (!toolUpdate.UpdateAvailable(out forceUpdate, out releaseNotes))
            {
                return;
            }

            // For a forced update the question is the release notes, a blank line, the download
            // question and then the required-update line; without force the last line is left off.
            string question = releaseNotes + "\n\nDownload the new SDK version now?" + (forceUpdate ? "\nThis update is required to go on using the SDK." : "");
            if (SdkMessageBox.Show(question, "SDK update", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                // Handlers are attached before StartDownloadAsync, so no early event is missed.
                toolUpdate.DownloadProgressChanged += ToolUpdate_DownloadProgressChanged;
                toolUpdate.DownloadCompleted += ToolUpdate_DownloadCompleted;
                // The returned bool enables cancelling, so a download that did not start leaves
                // the button disabled.
                buttonCancelDownload.Enabled = toolUpdate.StartDownloadAsync();
            }
            else if (forceUpdate)
            {
                // Only a forced update that is declined closes the window; declining an optional
                // update just goes on.
                Close();
            }
        }

        private void ToolUpdate_DownloadProgressChanged(ProgressChangedArgs e)
        {
            // ProgressBar.Value throws for values outside its default range of 0 to 100, so the
            // percentage is clamped first: 105 becomes 100 and -3 becomes 0.
            progressBarDownload.Value = Math.Max(0, Math.Min(100, e.percentage));
            labelDownload.Text = e.userMessage;
        }

        private void ToolUpdate_DownloadCompleted(UpdateResult e)
        {
            // Disabled first, whatever the outcome, since no download can be cancelled any more.
            buttonCancelDownload.Enabled = false;
            // A null result counts as an unfinished download.
            if (e != null && e.Finished)
            {
                labelDownload.Text = "Update downloaded to " + e.DownloadFolderPath;
                SdkMessageBox.Show("The new SDK version was downloaded to:\n" + e.DownloadFolderPath, "SDK update");
            }
            else
            {
                labelDownload.Text = "Update download did not finish.";
                SdkMessageBox.Show("The update download did not finish.", "SDK update");
            }
        }

        private void buttonCancelDownload_Click(object sender, EventArgs e)
        {
            // The null check covers a click made before CheckForUpdate has created toolUpdate.
            toolUpdate?.CancelDownload();
        }

        #region Project

        private void buttonBrowseProjectFolder_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    textBoxProjectFolder.Text = dialog.SelectedPath;
            }
        }

        internal void buttonCreateProject_Click(object sender, EventArgs e)
        {
            // The "as" cast gives null when the list is empty or nothing is selected, and the
            // check below catches that.
            FrameworkSettings framework = comboBoxFramework.SelectedItem as FrameworkSettings;
            // IsNullOrWhiteSpace also rejects a name or folder made only of spaces.
            if (framework == null || string.IsNullOrWhiteSpace(textBoxProjectName.Text) || string.IsNullOrWhiteSpace(textBoxProjectFolder.Text))
            {
                SdkMessageBox.Show("Choose a framework, a project name and a folder.", "New project");
                return;
            }
            try
            {
                // The name is trimmed and the folder is passed exactly as typed.
                Program.settings.CreateAndLoadProject(textBoxProjectFolder.Text, textBoxProjectName.Text.Trim(), framework);
            }
            catch (Exception ex) when (ex is SdkException || ex is IOException || ex is UnauthorizedAccessException)
            {
                // Only SDK, IO and access errors are caught and shown; any other exception
                // propagates to the caller.
                ShowError(ex);
            }
            // Runs after success and after a shown error alike, so the display matches whatever
            // project Program.settings now holds.
            ShowProject();
        }

        private void buttonOpenProject_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                // A file dialog filter has the form "description|pattern", and both halves are
                // built from the same extension.
                dialog.Filter = "SDK project (*" + ProjectFile.FileExtension + ")|*" + ProjectFile.FileExtension;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    OpenProject(dialog.FileName);
                    // OpenProject does not refresh the display itself; Mainform_Shown calls it too
                    // and refreshes only after it has filled the settings.
                    ShowProject();
                }
            }
        }

        internal void OpenProject(string path)
        {
            try
            {
                Program.settings.OpenProjectFile(path);
            }
            catch (SdkException ex)
            {
                // Only SdkException is caught here, unlike project creation, so IO errors from
                // opening a file propagate.
                ShowError(ex);
            }
        }

        /// <summary>
        /// Shows the loaded project everywhere it appears: the project label, the module list and
        /// the information tab.
        /// </summary>
        private void ShowProject()
        {
            Settings settings = Program.settings;
            // A valid project gives two lines, "Project: " with the workspace folder joined to the
            // project file name, then "Framework: " with the framework's ToString text.
            labelProject.Text = settings.IsSettingValid
                ? "Project: " + Path.Combine(settings.projectSettings.CustomerWorkspaceFolderPath, settings.projectSettings.CustomerProjectFileName) + "\nFramework: " + settings.frameworkSettings
                : "No project loaded.";

            // Both are cleared before refilling, so closing or switching projects leaves no stale
            // modules or module text.
            checkedListBoxModules.Items.Clear();
            textBoxModuleInfo.Clear();
            if (settings.IsSettingValid && settings.frameworkSettings.sdkModules != null)
            {
                foreach (SdkModule module in settings.frameworkSettings.sdkModules)
                {
                    // The check mark is matched by module Name while the list shows NameLong, and
                    // a null name list counts as empty.
                    checkedListBoxModules.Items.Add(new ModuleItem(module), (settings.projectSettings.SelectedModuleNames ?? new string[0]).Contains(module.Name));
                }
            }
            // The information tab also depends on frameworkSettings, so it is refreshed along with
            // the project.
            ShowInformation();
        }

        #endregion

        #region Modules

        private void checkedListBoxModules_SelectedIndexChanged(object sender, EventArgs e)
        {
            ModuleItem item = checkedListBoxModules.SelectedItem as ModuleItem;
            // SelectedItem is null when nothing is selected, for example right after the list has
            // been cleared.
            if (item == null)
                return;

            SdkModule module = item.Module;
            StringBuilder info = new StringBuilder();
            info.AppendLine(module.ModuleDescription);
            info.AppendLine("Execution cycle time: " + module.ModuleExecutionCycleTime);
            AppendSignals(info, "Input signals:", module.InputVariables);
            AppendSignals(info, "Output signals:", module.OutputVariables);
            textBoxModuleInfo.Text = info.ToString();
        }

        private static void AppendSignals(StringBuilder info, string heading, ModuleInterfaceVariable[] signals)
        {
            info.AppendLine(heading);
            // A null signal array prints the heading with no rows below it.
            foreach (ModuleInterfaceVariable signal in signals ?? new ModuleInterfaceVariable[0])
            {
                // Each row is indented two spaces, with two spaces after the signal and one space
                // between the two descriptions.
                info.AppendLine("  " + signal.Signal + "  " + signal.CrossConnectionDescription + " " + signal.AdditionalDescription);
            }
        }

        /// <summary>
        /// Saves the checked modules in the project file and gives each selected module that has
        /// no folder in the project yet a decrypted copy of its template to edit.
        /// </summary>
        internal void buttonApplyModules_Click(object sender, EventArgs e)
        {
            Settings settings = Program.settings;
            if (!settings.IsSettingValid)
            {
                ShowError(new SdkException(SdkException.ErrorTypes.SettingsError_NoProjectFileLoaded));
                return;
            }
            // CheckedItems follows the check marks, not the selection. The cast holds because
            // ShowProject adds only ModuleItem objects.
            List<SdkModule> selected = checkedListBoxModules.CheckedItems.Cast<ModuleItem>().Select(x => x.Module).ToList();
            try
            {
                // The selection is stored before any copying, so it is kept even if a later copy
                // fails.
                settings.SetUserSelectedModules(selected);
                foreach (SdkModule module in selected)
                {
                    // An existing customer folder is never copied over, so edits made in it
                    // survive another Apply. Unchecking a module leaves its folder in place.
                    if (!Directory.Exists(settings.GetModulePathCustomer(module)))
                    {
                        CryptoModule.CryptFunctions.DirectoryCopyDecrypt(settings.GetModulePathOrigin(module), settings.GetModulePathCustomer(module), true);
                    }
                }
            }
            catch (Exception ex) when (ex is SdkException || ex is IOException || ex is UnauthorizedAccessException)
            {
                ShowError(ex);
            }
        }

        /// <summary>
        /// Shows a module by its long name in the checked list.
        /// </summary>
        private class ModuleItem
        {
            internal readonly SdkModule Module;

            internal ModuleItem(SdkModule module)
            {
                Module = module;
            }

            /// <summary>
            /// CheckedListBox shows each item through ToString.
            /// </summary>
            public override string ToString()
            {
                return Module.NameLong;
            }
        }

        #endregion

        #region Settings

        private void ShowSettings()
        {
            textBoxKeilPath.Text = Properties.Settings.Default.KeilCompilerPath;
            checkBoxUsageStatistics.Checked = Properties.Settings.Default.ReportUsageStatistics;
            comboBoxFramework.Items.Clear();
            // ToArray turns the framework collection into an array, the form that Items.AddRange
            // accepts.
            comboBoxFramework.Items.AddRange(Program.settings.AvailableFirmwareFrameworks.ToArray());
            // The first framework is preselected. With no frameworks nothing is selected, and
            // project creation then asks the user to choose one.
            if (comboBoxFramework.Items.Count > 0)
                comboBoxFramework.SelectedIndex = 0;
        }

        private void buttonBrowseKeil_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    textBoxKeilPath.Text = dialog.SelectedPath;
            }
        }

        /// <summary>
        /// The Keil path is taken only when it holds the required compiler version; the usage
        /// statistics choice is saved either way.
        /// </summary>
        internal void buttonSaveSettings_Click(object sender, EventArgs e)
        {
            // The statistics choice is set before the path check, so a rejected path does not undo
            // it.
            Properties.Settings.Default.ReportUsageStatistics = checkBoxUsageStatistics.Checked;
            if (Compiler.IsKeilPathValid(textBoxKeilPath.Text))
            {
                Properties.Settings.Default.KeilCompilerPath = textBoxKeilPath.Text;
            }
            else
            {
                ShowError(new SdkException(SdkException.ErrorTypes.BuildError_KeilPathError, textBoxKeilPath.Text));
                // The box is reset to the stored path, so it never shows a path that was not
                // saved.
                textBoxKeilPath.Text = Properties.Settings.Default.KeilCompilerPath;
            }
            // Writes both user-scoped values; without this call the changes would last only until
            // the program exits.
            Properties.Settings.Default.Save();
        }

        #endregion

        #region Release

        internal void buttonBuild_Click(object sender, EventArgs e)
        {
            if (!Program.settings.IsSettingValid)
            {
                ShowError(new SdkException(SdkException.ErrorTypes.SettingsError_NoProjectFileLoaded));
                return;
            }
            // A click during a running build is ignored without any message.
            if (BuildManager.Manager.IsBuildProcessBusy)
                return;

            labelBuildStatus.Text = "Build started...";
            progressBarBuild.Value = 0;
            // From here on, progress and the result come back only through the two worker handlers
            // below.
            BuildManager.Manager.StartBuildProcess(Program.settings);
        }

        private void buttonCancelBuild_Click(object sender, EventArgs e)
        {
            BuildManager.Manager.CancelBuildProcess();
        }

        private void BuildProcessWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            progressBarBuild.Value = Math.Max(0, Math.Min(100, e.ProgressPercentage));
            // A UserState that is not a string gives null, which leaves the label empty.
            labelBuildStatus.Text = e.UserState as string;
        }

        private void BuildProcessWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Error and Cancelled are tested before e.Result is read, because
            // RunWorkerCompletedEventArgs.Result throws in either of those cases.
            if (e.Error != null)
            {
                labelBuildStatus.Text = "Build failed.";
                // The error is passed to the reporting module before it is shown to the user.
                ErrorReporting.ReportError(e.Error);
                ShowError(e.Error);
            }
            else if (e.Cancelled)
            {
                labelBuildStatus.Text = "Build cancelled.";
            }
            else
            {
                // Set to 100 here because the last progress report may have stopped short of it.
                progressBarBuild.Value = 100;
                labelBuildStatus.Text = "Release created in " + e.Result;
                SdkMessageBox.Show("The firmware release was created in:\n" + e.Result, "Release");
            }
        }

        #endregion

        #region Information

        private void ShowInformation()
        {
            StringBuilder info = new StringBuilder();
            info.AppendLine("SDK version: " + Program.Version);
            try
            {
                // Reading the licence properties can throw InvalidOperationException, and the
                // catch below turns that into one line of text.
                info.AppendLine("Licensed to: " + UserData.Data.UserName);
                info.AppendLine("Licence days left: " + UserData.Data.RemainingDays);
                info.AppendLine("Days until the next online refresh: " + UserData.Data.RemainingDaysUntilRefresh);
            }
            catch (InvalidOperationException)
            {
                info.AppendLine("No licence data.");
            }

            FrameworkSettings framework = Program.settings.frameworkSettings;
            // Without a loaded framework only the version and licence lines are shown.
            if (framework != null)
            {
                info.AppendLine();
                info.AppendLine("Framework: " + framework);
                info.AppendLine(framework.FrameworkDescription);
                info.AppendLine("Changelog:");
                // A null changelog prints only the "Changelog:" heading.
                foreach (string line in framework.FrameworkChangelog ?? new string[0])
                {
                    info.AppendLine("  " + line);
                }
            }
            textBoxInformation.Text = info.ToString();
        }

        #endregion

        /// <summary>
        /// An SdkException shows its description and detail; any other error its message.
        /// </summary>
        private static void ShowError(Exception ex)
        {
            // The error code goes into the box's caption, and the description and detail go into
            // the text on two lines.
            SdkException sdkException = ex as SdkException;
            if (sdkException != null)
                SdkMessageBox.Show(sdkException.ErrorDescription + "\n" + sdkException.ErrorExplicit, "Error " + sdkException.ErrorCode);
            else
                SdkMessageBox.Show(ex.Message, "Error");
        }

        #region Controls

        private TabControl tabControl;
        private Label labelProject;
        private ComboBox comboBoxFramework;
        private TextBox textBoxProjectName;
        private TextBox textBoxProjectFolder;
        private CheckedListBox checkedListBoxModules;
        private TextBox textBoxModuleInfo;
        private TextBox textBoxKeilPath;
        private CheckBox checkBoxUsageStatistics;
        private ColoredProgressBar progressBarBuild;
        private Label labelBuildStatus;
        private TextBox textBoxInformation;
        private ProgressBar progressBarDownload;
        private Label labelDownload;
        private Button buttonCancelDownload;

        /// <summary>
        /// The whole layout is built in code. Each tab is a one-column panel whose controls stack
        /// in the order they are added, and Shown is attached last, after all the controls exist.
        /// </summary>
        private void InitializeComponent()
        {
            Text = "SDK";
            Size = new System.Drawing.Size(800, 840);
            tabControl = new TabControl { Dock = DockStyle.Fill };

            TableLayoutPanel project = AddTab("Project");
            labelProject = AddRow(project, new Label { AutoSize = true });
            comboBoxFramework = AddRow(project, new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 400 }, "Framework");
            textBoxProjectName = AddRow(project, new TextBox { Width = 400 }, "Project name");
            textBoxProjectFolder = AddRow(project, new TextBox { Width = 400 }, "Project folder");
            AddButton(project, "Browse...", buttonBrowseProjectFolder_Click);
            AddButton(project, "New project", buttonCreateProject_Click);
            AddButton(project, "Open project...", buttonOpenProject_Click);

            TableLayoutPanel modules = AddTab("Modules");
            checkedListBoxModules = AddRow(modules, new CheckedListBox { Width = 400, Height = 150, CheckOnClick = true });
            checkedListBoxModules.SelectedIndexChanged += checkedListBoxModules_SelectedIndexChanged;
            textBoxModuleInfo = AddRow(modules, new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Width = 600, Height = 170 });
            AddButton(modules, "Apply", buttonApplyModules_Click);

            TableLayoutPanel settings = AddTab("Settings");
            textBoxKeilPath = AddRow(settings, new TextBox { Width = 400 }, "Keil folder (MDK 4.70)");
            AddButton(settings, "Browse...", buttonBrowseKeil_Click);
            checkBoxUsageStatistics = AddRow(settings, new CheckBox { Text = "Report usage statistics and errors", AutoSize = true });
            AddButton(settings, "Save", buttonSaveSettings_Click);

            TableLayoutPanel release = AddTab("Release");
            AddButton(release, "Build release", buttonBuild_Click);
            AddButton(release, "Cancel build", buttonCancelBuild_Click);
            progressBarBuild = AddRow(release, new ColoredProgressBar { Width = 600, Height = 24, ForeColor = System.Drawing.Color.SteelBlue });
            labelBuildStatus = AddRow(release, new Label { AutoSize = true });

            TableLayoutPanel information = AddTab("Information");
            textBoxInformation = AddRow(information, new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Width = 600, Height = 250 });
            progressBarDownload = AddRow(information, new ProgressBar { Width = 600 });
            labelDownload = AddRow(information, new Label { AutoSize = true });
            buttonCancelDownload = AddButton(information, "Cancel download", buttonCancelDownload_Click);
            buttonCancelDownload.Enabled = false;

            Controls.Add(tabControl);
            Shown += Mainform_Shown;
        }

        private TableLayoutPanel AddTab(string title)
        {
            TabPage page = new TabPage(title);
            // One column makes each added control a new row, and AutoScroll keeps rows below the
            // visible area reachable.
            TableLayoutPanel panel = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, AutoScroll = true };
            page.Controls.Add(panel);
            tabControl.TabPages.Add(page);
            return panel;
        }

        private static T AddRow<T>(TableLayoutPanel panel, T control, string caption = null) where T : Control
        {
            // A caption becomes its own label row above the control.
            if (caption != null)
                panel.Controls.Add(new Label { Text = caption, AutoSize = true });
            panel.Controls.Add(control);
            // The control is returned so that callers can build, place and keep it in one
            // expression.
            return control;
        }

        private static Button AddButton(TableLayoutPanel panel, string text, EventHandler onClick)
        {
            Button button = AddRow(panel, new Button { Text = text, AutoSize = true });
            // The click handler is attached here, so the buttons are stored only when they are
            // needed later, as the cancel-download button is.
            button.Click += onClick;
            return button;
        }

        #endregion
    }
}
