using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace SDK
{
    /// <summary>
    /// Outcome of a download. Finished is true only when every listed file was downloaded without
    /// cancellation.
    /// </summary>
    internal class UpdateResult
    {
        internal bool Finished;
        internal string DownloadFolderPath;

        internal UpdateResult() {}
    }

    /// <summary>
    /// Progress passed to subscribers: a percentage from 0 to 100 and a message that may be null.
    /// </summary>
    internal class ProgressChangedArgs
    {
        internal int percentage;
        internal string userMessage;

        internal ProgressChangedArgs() {}
    }

    internal class ToolUpdate
    {
        internal delegate void OnProgressChangedHandler(ProgressChangedArgs e);
        internal event OnProgressChangedHandler DownloadProgressChanged;

        internal delegate void OnUpdateCompleteHandler(UpdateResult e);
        internal event OnUpdateCompleteHandler DownloadCompleted;

        RestApi.TableDefinition.SDKLicensing SdkLicense;
        BackgroundWorker backgroundWorkerDownload;

        UserDataManagement.UserData LicensedUser;
        int HighestPermission;

        /// <summary>
        /// The worker is wired up before any download can start. The license entry is read here
        /// once and is not refreshed, so a later change on the server is seen only by a new
        /// instance.
        /// </summary>
        internal ToolUpdate(UserDataManagement.UserData userData)
        {
            backgroundWorkerDownload = new BackgroundWorker();
            backgroundWorkerDownload.DoWork += BackgroundWorkerDownload_DoWork;
            backgroundWorkerDownload.ProgressChanged += BackgroundWorkerDownload_ProgressChanged;
            backgroundWorkerDownload.RunWorkerCompleted += BackgroundWorkerDownload_RunWorkerCompleted;
            backgroundWorkerDownload.WorkerSupportsCancellation = true;
            backgroundWorkerDownload.WorkerReportsProgress = true;

            LicensedUser = userData;
            HighestPermission = GetHighestUserPermission();

            LicensedUser.GetSdkLicenseEntry(out SdkLicense);
        }

        internal bool DownloadRunning { get { return backgroundWorkerDownload.IsBusy; } }


        /// <summary>
        /// Parses highest permission from user role information.
        /// </summary>
        /// <returns>Upper range of user role as number.</returns>
        private int GetHighestUserPermission()
        {
            List<UserDataManagement.UserData.ProjectPermission> permissionValues = LicensedUser.GetPermissionValues();
            int Result = 1;

            foreach (var item in permissionValues)
            {
                if (item.UserRole > Result)
                {
                    Result = item.UserRole;
                }
            }

            return Result;
        }

        /// <summary>
        /// Checks whether an update is available or not.
        /// </summary>
        /// <param name="forceUpdate">Set true when an update is essential for SDK usage.</param>
        /// <param name="releaseNotesSdk">Changlog of latest SDK release.</param>
        /// <returns>True if new release is available on server.</returns>
        internal bool UpdateAvailable(out bool forceUpdate, out string releaseNotesSdk)
        {
            // Version.Parse throws if either license field is null or not a valid version string.
            Version targetVersion    = Version.Parse(SdkLicense.TargetSdkVersion);
            Version minRequiredSdkVersion = Version.Parse(SdkLicense.MinimumRequiredSdkVersion);
            Version currentSdkVersion = Program.Version;
            forceUpdate = false;

            // A version below the minimum forces the update, unless the user's highest role is 911
            // or above.
            if (currentSdkVersion < minRequiredSdkVersion)
            {
                if (GetHighestUserPermission() < 911)
                {
                    forceUpdate = true;
                }
            }
            
            // Release notes are fetched only when a newer target exists; otherwise they are an
            // empty string.
            if (currentSdkVersion < targetVersion)
            {
                releaseNotesSdk = RestApi.RestHelperFunc.GetReleaseNotesSdk(SdkLicense.TargetSdkVersion);
                return true;
            }
            else
            {
                releaseNotesSdk = "";
                return false;
            }
        }

        /// <summary>
        /// Starts a backgrond worker for download of SDK release files.
        /// </summary>
        /// <returns>Returns true on success.</returns>
        internal bool StartDownloadAsync()
        {
            // The worker allows one run at a time, so a second start returns false instead of
            // throwing.
            if (backgroundWorkerDownload.IsBusy)
            {
                return false;
            }
            else
            {
                backgroundWorkerDownload.RunWorkerAsync();
                return true;
            }
        }

        internal void CancelDownload()
        {
            if (backgroundWorkerDownload.IsBusy)
            {
                // Cancellation is only requested; DoWork checks it before the folder is created
                // and after each file, so a file that is downloading still finishes.
                backgroundWorkerDownload.CancelAsync();
            }
        }

        /// <summary>
        ///  Event handler that gets called after backgroundworker download competed (Success or cancelled)
        /// </summary>
        private void BackgroundWorkerDownload_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // On cancellation or failure Finished stays false. If DoWork threw, e.Result cannot be
            // read, and subscribers get an unfinished result.
            UpdateResult updateResult = e.Error == null ? e.Result as UpdateResult : new UpdateResult();
            RaiseEventOnUIThread(DownloadCompleted, new object[] { updateResult });
        }

        /// <summary>
        /// Event that gets called after a DoWork event in the backgroundworker download has been completed and a new progress report has been generated
        /// </summary>
        private void BackgroundWorkerDownload_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            ProgressChangedArgs progArgs = new ProgressChangedArgs();

            progArgs.percentage = e.ProgressPercentage;
            // The UserState is the message given to ReportProgress; anything that is not a string
            // becomes null.
            progArgs.userMessage = e.UserState as string;

            RaiseEventOnUIThread(DownloadProgressChanged, new object[] { progArgs });
        }

        /// <summary>
        /// Downloads SDK release files from server
        /// </summary>
        private void BackgroundWorkerDownload_DoWork(object sender, DoWorkEventArgs e)
        {
            UpdateResult result = new UpdateResult();
            BackgroundWorker worker = sender as BackgroundWorker;

            string exeFolderPath    = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            // Each target version downloads into its own subfolder, for example Updates\1.2.3
            // beside the executable.
            string downloadFolder   = System.IO.Path.Combine(exeFolderPath, "Updates", SdkLicense.TargetSdkVersion);

            // This default is replaced by the real file count before it is used.
            double totalDownloadFilesCount = 2;
            double currentFilesProgress = 1;

            result.DownloadFolderPath = downloadFolder;
            result.Finished = false;

            if (worker.CancellationPending)
            {
                e.Result = result;
                return;
            }

            // Creating the folder does nothing when it already exists, so a new attempt reuses the
            // same folder.
            System.IO.Directory.CreateDirectory(downloadFolder);

            worker.ReportProgress(10, "Get release file list from server...");
            List<string> remoteFilesList = RestApi.RestHelperFunc.GetListOfSdkVersionFiles(SdkLicense.TargetSdkVersion);

            if (remoteFilesList == null || remoteFilesList.Count == 0)
            {
                Logging.WriteToLog(Logging.LoggingMsg.Error, "No files found for update to sdk version:" + SdkLicense.TargetSdkVersion);
                e.Result = result;
                return;
            }

            // An empty or null list ends the run unfinished, so this count is never zero and the
            // division below is safe.
            totalDownloadFilesCount = remoteFilesList.Count;

            foreach (string remoteFile in remoteFilesList)
            {
                string localPath = System.IO.Path.Combine (downloadFolder, System.IO.Path.GetFileName(remoteFile));

                RestApi.RestDataProvider.Client.DownloadFile(remoteFile, localPath, true);

                // The counter starts at 1 and counts up after each division, so the report is sent
                // after the download. With 4 files it reports 25, 50, 75 and 100.
                worker.ReportProgress((int)((currentFilesProgress++ / totalDownloadFilesCount) * 100), "Download File: " + System.IO.Path.GetFileName(remoteFile));

                if (worker.CancellationPending)
                {
                    e.Result = result;
                    return;
                }
            }

            result.Finished = true;
            e.Result = result;
        }

        /// <summary>
        /// Necessary to update GUI controls from main thread (if callback function called from another thread)
        /// </summary>
        private void RaiseEventOnUIThread(Delegate theEvent, object[] args)
        {
            // An event without subscribers is null.
            if (theEvent == null)
                return;

            foreach (Delegate d in theEvent.GetInvocationList())
            {
                ISynchronizeInvoke syncer = d.Target as ISynchronizeInvoke;

                if (syncer == null)
                {
                    // Only args[0] is passed; every caller here passes exactly one argument.
                    d.DynamicInvoke(new object[] { args[0] });
                }
                else
                {
                    // BeginInvoke queues the call and returns at once, so UI handlers run after
                    // this method returns.
                    syncer.BeginInvoke(d, args);
                }
            }
        }
    }
}
