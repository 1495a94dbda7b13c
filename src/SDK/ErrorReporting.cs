using SDK.Properties;
using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace SDK
{
    /// <summary>
    /// Sends error reports in the background. It runs at most one upload at a time, and only when
    /// the user has allowed usage statistics.
    /// </summary>
    class ErrorReporting
    {
        internal static bool ReportTaskIsRunning
        {
            get
            {
                // A task counts as busy until it has completed, queued ones included.
                if (ReportTask == null)
                {
                    return false;
                }
                else return !ReportTask.IsCompleted;
            }
        }
        internal static void ReportError(Exception ex)
        {
            if (!Properties.Settings.Default.ReportUsageStatistics)
            {
                return;
            }

            string currentLogFile;
            // A new log file is started, and the report uploads the one passed out here.
            Logging.CreateNewLogFile(out currentLogFile);

            // When an upload is already running, this error is only logged locally and is not
            // queued. The check and the start are one step for all threads.
            lock (ReportTaskLock)
            {
                if (ReportTaskIsRunning)
                {
                    Logging.WriteToLog(Logging.LoggingMsg.Error, "Could not upload report since task is already running.");

                }
                else
                {
                    ReportTask = Task.Run(() =>
                    {
                        UploadErrorReport(ex, currentLogFile);
                    });
                }
            }
        }
        
        /// <summary>
        /// Runs on a thread-pool task. Every failure is caught and logged, so no exception escapes
        /// the task.
        /// </summary>
        private static void UploadErrorReport(Exception ex, string currentLogFile)
        {
            // Setup data for the upload
            RestApi.TableDefinition.SDKErrorReporting report = new RestApi.TableDefinition.SDKErrorReporting();
            try
            {
                report.UniqueDeviceId = UserDataManagement.UserData.GetUniqueDeviceId();
            }
            catch (Exception)
            {
                report.UniqueDeviceId = "unknown";
            }
            try
            {
                RestApi.TableDefinition.SDKLicensing license;
                UserDataManagement.UserData.Data.GetSdkLicenseEntry(out license);

                report.SdkLicenseId = license.SdkLicenseId;
            }
            catch (Exception)
            {
                report.SdkLicenseId = "unknown";
            }

            // calculate hash
            using (SHA256 sha256Hash = SHA256.Create())
            {
                // ComputeHash - returns byte array  
                string hashString = DateTime.Now.ToString("o") + report.UniqueDeviceId; // a little modification to increase private information protection and uniqueness of the log file
                byte[] byteArray = Encoding.Unicode.GetBytes(hashString);
                // The id changes with each report and device. It is a 64-character uppercase hex
                // string from the 32-byte hash.
                byte[] hashByteArray = sha256Hash.ComputeHash(byteArray);

                // use hash in server table
                report.LogFileId = BitConverter.ToString(hashByteArray).Replace("-", ""); // Get the hash in hex, get rid of the dashes
            }

            report.UploadReportTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            report.ErrorOccurrenceTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); // for now the same as above, Error occurance could be saved to the Sdk Exception and than reused here
            report.SdkVersion = Program.Version.ToString();

            // if its an SDK Exception, get specific values, else use generic implementation
            if (ex is SdkException)
            {
                SdkException sdkException = ex as SdkException;
                report.ErrorType = sdkException.ErrorType;
                report.ErrorCode = sdkException.ErrorCode.ToString();
                report.ErrorExplicit = sdkException.ErrorExplicit;
            }
            else
            {
                report.ErrorType = ex.GetType().Name;
                report.ErrorCode = "unknown";
                report.ErrorExplicit = ex.ToString();
            }

            try
            {
                // first Upload the Logfile Name Table to create the anchor
                bool res = RestApi.RestDataProvider.Client.Post(report);

                // The log file is uploaded only after the table row is accepted, because the file
                // is stored under the row's LogFileId.
                if (res)
                {
                    // then upload Logfile to file server
                    RestApi.RestHelperFunc.UploadFileToErrorReportsLogs<RestApi.TableDefinition.FileSdkErrorReportLogs>(currentLogFile, report.LogFileId);

                    Logging.WriteToLog(Logging.LoggingMsg.Warning, "Reported Error to Server: " + ex.ToString());
                }
                else
                    Logging.WriteToLog(Logging.LoggingMsg.Error, "Could not report error to server");
            }
            catch (Exception)
            {
                Logging.WriteToLog(Logging.LoggingMsg.Error, "Could not report error to server");
            }
        }

        private static Task ReportTask;
        private static readonly object ReportTaskLock = new object();

    }
}
