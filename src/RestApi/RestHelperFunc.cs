#define DEBUG
using System;
using System.Linq;
using System.Collections.Generic;
using System.Net.Mail;
using System.IO;
using Newtonsoft.Json;
using RestApi.TableDefinition;
using System.Reflection;
using System.Text;
using System.Diagnostics;
using System.Globalization;

namespace RestApi
{
    /// <summary>
    /// Stateless: every member goes through the static RestDataProvider.Client, so all helpers act
    /// on whatever connection and path table that client holds when they are called.
    /// </summary>
    internal static class RestHelperFunc
    {
        #region DownloadFunctions

        /// <summary>
        /// Entry overload for callers that don't need to cancel or follow progress; the local flag
        /// it passes is never set by anyone else, so the loop runs to the end unless a file fails.
        /// </summary>
        internal static bool DownloadFileList(List<string> filesToDownload, string localDestinationPath, bool overwrite = true)
        {
            bool cancelDownload = false;
            return DownloadFileList(filesToDownload, localDestinationPath, ref cancelDownload, overwrite);
        }

        /// <summary>
        /// The counter is a local here, so the caller keeps the cancel flag but gets no progress
        /// count.
        /// </summary>
        internal static bool DownloadFileList(List<string> filesToDownload, string localDestinationPath, ref bool cancelDownload, bool overwrite = true)
        {
            int counterFilesDownloaded = 0;
            return DownloadFileList(filesToDownload, localDestinationPath, ref cancelDownload, ref counterFilesDownloaded, overwrite);
        }

        /// <summary>
        /// The current-name value is a throwaway local; the result still reflects whether every
        /// file arrived.
        /// </summary>
        internal static bool DownloadFileList(List<string> filesToDownload, string localDestinationPath, ref bool cancelDownload, ref int counterFilesDownloaded, bool overwrite = true)
        {
            string actualFileNameDownloaded = "";
            return DownloadFileList(filesToDownload, localDestinationPath, ref cancelDownload, ref counterFilesDownloaded, ref actualFileNameDownloaded, overwrite);
        }

        /// <summary>
        /// Worker behind all the DownloadFileList overloads. Both ref values are reset on entry, so
        /// a cancel set before the call is cleared; only a value set while the loop runs, through a
        /// variable the caller shares, stops it. Returns true only when every listed file ends up
        /// on disk, so an empty list returns true, and a cancel, a missing file or an exception
        /// returns false.
        /// </summary>
        internal static bool DownloadFileList(List<string> filesToDownload, string localDestinationPath, ref bool cancelDownload, ref int counterFilesDownloaded, ref string actualFileNameDownloaded, bool overwrite = true)
        {
            // Reset so results from an earlier run through the same ref variables don't leak into
            // this one.
            cancelDownload = false;
            counterFilesDownloaded = 0;

            try
            {
                // Each item is a remote path using '/' separators; items are handled in list
                // order, one at a time.
                foreach (string item in filesToDownload)
                {
                    //Extract filename from the absolute path
                    string filenameRemote = item.Substring(item.LastIndexOf("/") + 1);
                    // Keeps the text before the first dot, so "releases/Tool_V1.2.zip" yields
                    // filename "Tool_V1.2.zip" and reported name "Tool_V1".
                    actualFileNameDownloaded = filenameRemote.Split('.')[0];

                    //Create final path with filename
                    string destinationPath = Path.Combine(localDestinationPath, filenameRemote);

                    //Download
                    RestDataProvider.Client.DownloadFile(item, destinationPath, overwrite);

                    //Check for early stop
                    if (cancelDownload || !File.Exists(destinationPath))
                    {
                        // A file that the client did not leave on disk ends the run as well, so
                        // the counter stays below the list count and the method returns false.
                        break;
                    }
                    else
                    {
                        // Counts only files confirmed on disk; the file in hand when cancel is
                        // seen is not counted even if it was written.
                        counterFilesDownloaded++;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception aborts the remaining files; files already written stay on disk.
                Debug.WriteLine("Catched in DownloadFileList: " + e);
                return false;
            }

            //If all files were downloaded without closing early, return true
            if (filesToDownload.Count() == counterFilesDownloaded) { return true; }
            else
            {
                return false;
            }
        }

        #endregion


        #region GetFileDirectories

        /// <summary>
        /// Fetches the whole content listing for directory type T and keeps only entries whose path
        /// starts with T's root from Client.Paths plus addionalPath. With root "root" and
        /// addionalPath "/XML/", only entries beginning "root/XML/" survive. An unknown T leaves
        /// the root null, and null concatenates as empty, so the prefix is just addionalPath.
        /// Returns null on any exception, which callers such as DownloadSoftwareDescriptionFile
        /// treat as failure.
        /// </summary>
        internal static List<string> GetListOfDirectoryFiles<T>(string addionalPath = "") where T : DirectoryInfoDef, new()
        {
            try
            {
                // TryGetValue's result is ignored; a missing key just leaves remotePath null.
                RestDataProvider.Client.Paths.TryGetValue(typeof(T), out string remotePath);
                // The listing is requested with an empty sub-path, so the filtering happens on the
                // client side, below.
                var rawResult = RestDataProvider.Client.GetContentList<T>("");
                // StartsWith is case-sensitive and ordinal-by-culture per .NET defaults, so the
                // prefix must match the server's spelling exactly.
                var result = rawResult.directoryContent.FindAll(x => x.StartsWith(remotePath + addionalPath));
                return result;
            }
            catch (Exception e)
            {
                // Null, not an empty list, marks an error so callers can tell "nothing found" from
                // "lookup failed".
                Debug.WriteLine("Catched in GetListOfDirectoryFiles: " + e);
                return null;
            }
        }


        /// <summary>
        /// Software description files live in the "XML" folder directly under the software-releases
        /// root.
        /// </summary>
        internal static List<string> GetListOfAllSoftwareDescriptionFiles()
        {
            return GetListOfDirectoryFiles<FileSoftwareReleases>("/XML/");
        }

        /// <summary>
        /// Lists files under root/fleetName/softwareReleasePackageVersion/; the trailing slash
        /// keeps "1.0" from also matching a "1.01" folder.
        /// </summary>
        internal static List<string> GetListOfSoftwareReleasePackageFiles(string fleetName, string softwareReleasePackageVersion)
        {
            return GetListOfDirectoryFiles<FileSoftwareReleases>("/" + fleetName + "/" + softwareReleasePackageVersion + "/");
        }
        
        /// <summary>
        /// Looks up the session record by its Dongle_ID column, then lists that record's fleet and
        /// package-version folder; a failed lookup gives null.
        /// </summary>
        [Obsolete("Will be replaced with uniqueDeviceId parameter in future relase")]
        internal static List<string> GetListOfSoftwareReleasePackageFiles(string exactDongleID)
        {
            try
            {
                // If no record matches, any exception from reading it is caught below and reported
                // as null.
                SessionSetup user = RestDataProvider.Client.Get<SessionSetup>("Dongle_ID", exactDongleID);
                return GetListOfSoftwareReleasePackageFiles(user.FleetName, user.SoftwareReleasePackageVersion);
            }
            catch (Exception e)
            {
                Debug.WriteLine("Catched in GetListOfSoftwareReleasePackageFiles: " + e);
                return null;
            }
        }

        /// <summary>
        /// Same listing, but the session record is read by unique device id. A record without a
        /// fleet name yields an empty list rather than a root-wide listing, because an empty fleet
        /// would make the prefix "root//version/".
        /// </summary>
        internal static List<string> GetListOfUserSoftwareReleasePackageFiles(string uniqueDeviceId)
        {
            try
            {
                SessionSetup user = RestDataProvider.Client.GetFromDatabase<SessionSetup>(uniqueDeviceId);
                // Whitespace-only fleet names count as empty here.
                if (String.IsNullOrWhiteSpace(user.FleetName)) return new List<string>();
                return GetListOfSoftwareReleasePackageFiles(user.FleetName, user.SoftwareReleasePackageVersion);
            }
            catch (Exception e)
            {
                Debug.WriteLine("Catched in GetListOfUserSoftwareReleasePackageFiles: " + e);
                return null;
            }
        }

        /// <summary>
        /// An empty addionalPath matches every entry under the enable-tool root, including all
        /// version folders.
        /// </summary>
        internal static List<string> GetListOfAllEnableToolReleaseFiles()
        {
            return GetListOfDirectoryFiles<FileEnableToolReleases>("");
        }

        /// <summary>
        /// Lists one enable-tool version folder; the slashes on both sides keep the match to
        /// exactly that folder name.
        /// </summary>
        internal static List<string> GetListOfEnableToolVersionFiles(string swVersion)
        {
            return GetListOfDirectoryFiles<FileEnableToolReleases>("/" + swVersion + "/");
        }
        /// <summary>
        /// Same pattern as the enable-tool version listing, under the SDK-releases root.
        /// </summary>
        internal static List<string> GetListOfSdkVersionFiles(string swVersion)
        {
            return GetListOfDirectoryFiles<FileSdkReleases>("/" + swVersion + "/");
        }
        
        
        /// <summary>
        /// Lists everything a fleet has across all its release-package versions.
        /// </summary>
        internal static List<string> GetListOfFleetnameFiles(string Fleetname)
        {
            return GetListOfDirectoryFiles<FileSoftwareReleases>("/" + Fleetname + "/");
        }
        



        /// <summary>
        /// Reads the session by Dongle_ID and lists the folder of its enable-tool target version;
        /// any exception gives null.
        /// </summary>
        [Obsolete("Will be replaced with uniqueDeviceId parameter in future relase. Use GetListOfEnableToolVersionFiles(string swVersion) instead!")]
        internal static List<string> GetListOfEnableToolTargetVersionFiles(string exactDongleID)
        {
            try
            {
                // A null or empty target version turns the prefix into root + "//" or root + "/" +
                // null + "/", which matches nothing, so the result is then an empty list.
                SessionSetup user = RestDataProvider.Client.Get<SessionSetup>("Dongle_ID", exactDongleID);
                return GetListOfEnableToolVersionFiles(user.EnableToolTargetVersion);
            }
            catch (Exception e)
            {
                Debug.WriteLine("Catched in GetListOfEnableToolTargetVersionFiles: " + e);
                return null;
            }
        }

        #endregion


        #region DownloadSpecificFilesHelpers

        /// <summary>
        /// Downloads every description file for one version into localDestinationPath, overwriting
        /// existing copies. Returns false if the listing failed, if no file matches, or if any
        /// download fails.
        /// </summary>
        internal static bool DownloadSoftwareDescriptionFile(string swVersion, string localDestinationPath)
        {
            // One server listing of the whole XML folder; matching by version is done locally.
            var softwareDescriptionFiles = GetListOfAllSoftwareDescriptionFiles();
            var filesToDownload = new List<string>();

            // Null means the listing threw; this check must come before FindAll, which would
            // otherwise throw on null.
            if (softwareDescriptionFiles == null) { return false; }

            // Matches on the tail "V" + version + ".xml", so swVersion "1.2" picks "…V1.2.xml" but
            // not "…V11.2.xml"; more than one match downloads them all.
            foreach (var item in softwareDescriptionFiles.FindAll(x => x.Contains("V" + swVersion + ".xml")))
            {
                filesToDownload.Add(item);
            }
            // No match returns false without calling the download loop, whose empty-list result
            // would otherwise be true.
            if (filesToDownload.Count() > 0)
            {
                // overwrite is passed explicitly as true, so a stale local copy is always
                // replaced.
                return DownloadFileList(filesToDownload, localDestinationPath, true);
            }
            else { return false; }
        }

        #endregion


        #region UploadFunctions

        /// <summary>
        /// Uploads one local file into the "XML" folder of the software-releases root, under
        /// additionalPath or, if that is null or empty, under "UNSORTED". For root "root" and
        /// additionalPath "V2", the target folder is "root/XML/V2".
        /// </summary>
        internal static bool UploadSoftwareDescriptionFile(string softwareDescriptionFilePath, string additionalPath)
        {
            try
            {
                // A one-element list lets the general upload loop do the path building and
                // leading-slash trimming.
                var filesToUpload = new List<string>();
                string softwareDescriptionBuildFolder = "XML";

                // A missing root leaves sdkDataPath null, and the appends below then build a path
                // starting with "/", which UploadFileList trims.
                RestDataProvider.Client.Paths.TryGetValue(typeof(FileSoftwareReleases), out string sdkDataPath);
                if (!String.IsNullOrEmpty(additionalPath)) sdkDataPath += @"/" + softwareDescriptionBuildFolder + @"/" + additionalPath;
                else sdkDataPath += @"/" + softwareDescriptionBuildFolder + @"/UNSORTED";

                // The local path is used only for its file name on the remote side, so the remote
                // file keeps the local name.
                filesToUpload.Add(softwareDescriptionFilePath);
                return UploadFileList(filesToUpload, sdkDataPath);
            }
            catch (Exception e)
            {
                Debug.WriteLine("Catched in UploadSoftwareDescriptionFile: " + e);
                return false;
            }
        }

        /// <summary>
        /// Uploads into the SDK build-folder root, optionally extended by one path segment; with no
        /// segment the files land directly in the root.
        /// </summary>
        internal static bool UploadFileBuildFolder(List<string> filesToUpload, string addtionalPath)
        {
            try
            {
                // Same lookup pattern as the other uploads: the key is the type, the value the
                // remote root.
                RestDataProvider.Client.Paths.TryGetValue(typeof(FileSdkBuildFolder), out string sdkDataPath);
                if (!String.IsNullOrEmpty(addtionalPath)) sdkDataPath += @"/" + addtionalPath;

                return UploadFileList(filesToUpload, sdkDataPath);
            }
            catch (Exception e)
            {
                Debug.WriteLine("Catched in UploadFileBuildFolder: " + e);
                return false;
            }
        }

        /// <summary>
        /// Reads the session by Dongle_ID and uploads into that session's fleet folder. Unlike
        /// UploadFileToFleetFolder, an empty fleet name returns false and uploads nothing instead
        /// of using the bare uploads root.
        /// </summary>
        [Obsolete("Will be replaced with uniqueDeviceId parameter in future relase")]
        internal static bool UploadUserFile(List<string> filesToUpload, string exactDongleID)
        {
            // Declared outside the try so the fleet check after it can use the record; the catch
            // returns before it is read unassigned.
            SessionSetup sessionSetup;
            try
            {
                sessionSetup = RestDataProvider.Client.Get<SessionSetup>("Dongle_ID", exactDongleID);
            }
            catch (Exception e)
            {
                Debug.WriteLine("Catched in UploadUserFile: " + e);
                return false;
            }

            // Checked outside the try, so an exception from a null record here is not caught by
            // this method.
            if (sessionSetup.FleetName == null || sessionSetup.FleetName == "") return false;
            else return UploadFileToFleetFolder(filesToUpload, sessionSetup.FleetName);
        }

        /// <summary>
        /// Uploads into the uploads root, with "/fleetName" appended only when a name is given; a
        /// null or empty name sends files to the root itself.
        /// </summary>
        internal static bool UploadFileToFleetFolder(List<string> filesToUpload, string fleetName)
        {
            try
            {
                RestDataProvider.Client.Paths.TryGetValue(typeof(FileUploads), out string userFilesFolderPath);
                // Equals("") is only reached after the null check, so a null name never throws
                // here.
                if (fleetName != null && !fleetName.Equals("")) userFilesFolderPath += "/" + fleetName;

                return UploadFileList(filesToUpload, userFilesFolderPath);
            }
            catch (Exception e)
            {
                Debug.WriteLine("Catched in UploadFileToFleetFolder: " + e);
                return false;
            }
        }

        /// <summary>
        /// Uploads one log file to the error-report folder of T, renamed to logFileId while keeping
        /// the local extension: "crash.log" with id "42" becomes root + "/42.log". Unlike
        /// UploadFileList, no leading slash is trimmed, so a missing root gives a path starting
        /// with "/".
        /// </summary>
        internal static bool UploadFileToErrorReportsLogs<T>(string logToUpload, string logFileId) where T : ErrorReportDirectoryInfoDef
        {
            try
            {
                RestDataProvider.Client.Paths.TryGetValue(typeof(T), out string sdkErrorReportsDirectoryPath);
                // Path.GetExtension includes the dot and returns an empty string for a name
                // without one, so an extensionless log is stored as just the id.
                string remoteFileName = sdkErrorReportsDirectoryPath + "/" + logFileId + Path.GetExtension(logToUpload);
                // Argument order is remote path first, local path second, matching the call in
                // UploadFileList.
                RestDataProvider.Client.UploadFile(remoteFileName, logToUpload);
                return true;
            }
            catch (Exception e)
            {
                Debug.WriteLine("Catched in UploadFileToErrorReportsLogs: " + e);
                return false;
            }
        }

        /// <summary>
        /// Entry overload without cancel or progress tracking; all three values are locals that the
        /// caller can't see.
        /// </summary>
        internal static bool UploadFileToSoftwareReleasePackage(List<string> filesToUpload, string fleetName, string softwareReleasePackageVersion)
        {
            bool cancelUpload = false;
            int counterFilesUploaded = 0;
            string actualFileNameUploaded = "";
            return UploadFileToSoftwareReleasePackage(filesToUpload, fleetName, softwareReleasePackageVersion, ref cancelUpload, ref counterFilesUploaded, ref actualFileNameUploaded);
        }
        /// <summary>
        /// Uploads into root/fleetName/softwareReleasePackageVersion. When fleetName is null or
        /// empty, neither segment is added and the files go to the software-releases root itself.
        /// </summary>
        internal static bool UploadFileToSoftwareReleasePackage(List<string> filesToUpload, string fleetName, string softwareReleasePackageVersion, ref bool cancelUpload, ref int counterFilesUploaded, ref string actualFileNameUploaded)
        {
            try
            {
                RestDataProvider.Client.Paths.TryGetValue(typeof(FileSoftwareReleases), out string userFilesFolderPath);
                // The version is appended only together with a fleet name, never on its own.
                if (fleetName != null && !fleetName.Equals("")) userFilesFolderPath += "/" + fleetName + "/" + softwareReleasePackageVersion;

                // The ref values are handed straight through, so the caller sees progress and the
                // current name from the upload loop.
                return UploadFileList(filesToUpload, userFilesFolderPath, ref cancelUpload, ref counterFilesUploaded, ref actualFileNameUploaded);
            }
            catch (Exception e)
            {
                Debug.WriteLine("Catched in UploadFileToSoftwareReleasePackage: " + e);
                return false;
            }
        }

        /// <summary>
        /// Shortest upload overload; with no shared cancel flag the loop can only stop early by an
        /// exception.
        /// </summary>
        internal static bool UploadFileList(List<string> filesToUpload, string remoteDestinationPath)
        {
            bool cancelUpload = false;
            return UploadFileList(filesToUpload, remoteDestinationPath, ref cancelUpload);
        }

        /// <summary>
        /// The counter is kept local here; only the cancel flag is shared with the caller.
        /// </summary>
        internal static bool UploadFileList(List<string> filesToUpload, string remoteDestinationPath, ref bool cancelUpload)
        {
            int counterFilesUploaded = 0;
            return UploadFileList(filesToUpload, remoteDestinationPath, ref cancelUpload, ref counterFilesUploaded);
        }

        /// <summary>
        /// The current-name value is a throwaway local; progress is still reported through the
        /// counter.
        /// </summary>
        internal static bool UploadFileList(List<string> filesToUpload, string remoteDestinationPath, ref bool cancelUpload, ref int counterFilesUploaded)
        {
            string actualFileNameUploaded = "";
            return UploadFileList(filesToUpload, remoteDestinationPath, ref cancelUpload, ref counterFilesUploaded, ref actualFileNameUploaded);
        }

        /// <summary>
        /// Worker behind all the UploadFileList overloads. Resets both ref values, then uploads
        /// each local file to remoteDestinationPath + "/" + its file name, one at a time in list
        /// order. Returns true only if every file was uploaded and counted, so an empty list
        /// returns true and a cancel or an exception returns false.
        /// </summary>
        internal static bool UploadFileList(List<string> filesToUpload, string remoteDestinationPath, ref bool cancelUpload, ref int counterFilesUploaded, ref string actualFileNameUploaded)
        {
            // Clears any earlier cancel request, so only a change made while the loop runs,
            // through a shared variable, can stop it.
            cancelUpload = false;
            counterFilesUploaded = 0;

            try
            {
                foreach (string item in filesToUpload)
                {
                    //Extract filename from the filepath
                    string filenameLocal = Path.GetFileName(item);
                    // Reports the text before the first dot, so "C:\\out\\pkg.v2.zip" gives "pkg".
                    actualFileNameUploaded = filenameLocal.Split('.')[0];

                    //Create final REMOTE path with filename
                    string destinationPath = remoteDestinationPath + "/" + filenameLocal;
                    // Only one leading slash is removed; with an empty destination root "/a.txt"
                    // becomes "a.txt", and "//a.txt" would keep one slash.
                    if (destinationPath.StartsWith("/")) destinationPath = destinationPath.Remove(0, 1);

                    //Upload
                    RestDataProvider.Client.UploadFile(destinationPath, item);

                    //Check for early stop
                    if (cancelUpload)
                    {
                        // The file just uploaded is not counted, so a cancel always makes the
                        // result false even if every file was sent.
                        break;
                    }
                    else
                    {
                        // No check that the remote file exists; a call that returns without
                        // throwing counts as success.
                        counterFilesUploaded++;
                    }
                }
            }
            catch (Exception e)
            {
                // Remaining files are skipped; files already uploaded stay on the server.
                Debug.WriteLine("Catched in UploadFileList: " + e);
                return false;
            }

            //If all files were uploaded without closing early, return true
            if (filesToUpload.Count() == counterFilesUploaded) { return true; }
            else { return false; }
        }
        #endregion


        #region Release notes

        /// <summary>
        /// Reads the session by Dongle_ID and returns the notes for its enable-tool target version.
        /// Returns null when the record has no target version or the lookup throws, unlike
        /// GetReleaseNotesEnableTool, which returns fallback text.
        /// </summary>
        [Obsolete("Will be replaced with uniqueDeviceId parameter in future relase")]
        internal static string GetReleaseNotesEnableToolTargetVersion(string exactDongleID)
        {
            try
            {
                // The record is read before the version check, so a missing record surfaces as an
                // exception and null.
                SessionSetup user = RestDataProvider.Client.Get<SessionSetup>("Dongle_ID", exactDongleID);
                // Null here is returned without calling the notes lookup, so callers must handle
                // null as well as text.
                if (user.EnableToolTargetVersion == null || user.EnableToolTargetVersion == "") return null;
                return GetReleaseNotesEnableTool(user.EnableToolTargetVersion);
            }
            catch (Exception e)
            {
                Debug.WriteLine("Catched in GetReleaseNotesEnableToolTargetVersion: " + e);
                return null;
            }
        }

        /// <summary>
        /// Reads the release-notes record keyed by the version string and formats it as "V" +
        /// version + " (" + date + "):\n" + notes, e.g. "V3.1 (2020-01-01):\nFixes". An empty notes
        /// or date field, a missing record or any exception all yield the same "No release notes…"
        /// text, so this never returns null.
        /// </summary>
        internal static string GetReleaseNotesEnableTool(string _etVersion)
        {
            try
            {
                // A missing record or a null field makes the Equals calls below throw, which lands
                // in the catch and the fallback text.
                var myReleaseNotes = RestDataProvider.Client.GetFromDatabase<ReleaseNotesEnableTool>(_etVersion);

                string releaseNotes = myReleaseNotes.EN;
                string releaseDate = myReleaseNotes.ReleaseDate;

                // Both the English notes and the date must be non-empty for the formatted text;
                // either one empty gives the fallback.
                if (releaseNotes.Equals("") || releaseDate.Equals(""))
                {
                    return "No release notes were found for Enable-Tool V" + _etVersion + "\n";
                }

                return "V" + _etVersion + " (" + releaseDate + "):\n" + releaseNotes;
            }
            catch (Exception e)
            {
                Debug.WriteLine("Catching in getReleaseNotesEnableTool(): " + e);
            }
            // Reached only after an exception, since every path inside the try returns.
            return "No release notes were found for Enable-Tool V" + _etVersion + "\n";
        }

        /// <summary>
        /// Same shape as GetReleaseNotesEnableTool, but reads the SDK release-notes table and names
        /// the SDK in the fallback text.
        /// </summary>
        internal static string GetReleaseNotesSdk(string _sdkVersion)
        {
            try
            {
                // Keyed by the version string exactly as passed in.
                var myReleaseNotes = RestDataProvider.Client.GetFromDatabase<ReleaseNotesSdk>(_sdkVersion);

                string releaseNotes = myReleaseNotes.EN;
                string releaseDate = myReleaseNotes.ReleaseDate;

                // Null fields throw here and are handled by the catch, giving the same fallback
                // text as empty fields.
                if (releaseNotes.Equals("") || releaseDate.Equals(""))
                {
                    return "No release notes were found for SDK V" + _sdkVersion + "\n";
                }

                return "V" + _sdkVersion + " (" + releaseDate + "):\n" + releaseNotes;
            }
            catch (Exception e)
            {
                Debug.WriteLine("Catching in getReleaseNotesSdk(): " + e);
            }

            // Only reached after an exception.
            return "No release notes were found for SDK V" + _sdkVersion + "\n";
        }

        /// <summary>
        /// Same lookup and formatting for a software release package, keyed by the package name as
        /// passed in; the result is never null.
        /// </summary>
        internal static string GetReleaseNotesSoftwareReleasePackage(string _softwareReleasePackage)
        {
            try
            {
                // Reads from the software release-notes table.
                var myReleaseNotes = RestDataProvider.Client.GetFromDatabase<ReleaseNotesSoftware>(_softwareReleasePackage);

                string releaseNotes = myReleaseNotes.EN;
                string releaseDate = myReleaseNotes.ReleaseDate;

                // Either field empty gives the fallback text rather than a half-filled line.
                if (releaseNotes.Equals("") || releaseDate.Equals(""))
                {
                    return "No release notes were found for software release package " + _softwareReleasePackage + "\n";
                }

                return "V" + _softwareReleasePackage + " (" + releaseDate + "):\n" + releaseNotes;
            }
            catch (Exception e)
            {
                Debug.WriteLine("Catching in getReleaseNotesSoftware(): " + e);
            }

            // Only reached after an exception.
            return "No release notes were found for software release package " + _softwareReleasePackage + "\n";
        }

        #endregion


        /// <summary>
        /// Builds a plain-text message and hands it to the REST client to send. address may hold
        /// several recipients separated by commas or semicolons; body text is headline, blank line,
        /// body, blank line, salutation. Returns the client's own success value, or false when
        /// building or sending throws.
        /// </summary>
        internal static bool SendMail(string address, string subject, string headline, string body, string salutation)
        {
            // Starts false so any path that doesn't reach the send returns failure.
            bool mailSent = false;
            try
            {

                // using disposes the message, and any attachments, once the send call has
                // returned.
                using (var message = new MailMessage())
                {
                    string[] addresses = address.Replace(',', ';').Split(';');
                    foreach (string item in addresses)
                    {
                        // Empty and blank parts are skipped and spaces trimmed; MailMessage.To.Add
                        // throws on a malformed address, which the outer catch turns into false.
                        if (!String.IsNullOrWhiteSpace(item)) message.To.Add(item.Trim(' '));
                    }
                    message.Subject = subject;

                    message.Body = headline + "\n\n" + body + "\n\n" + salutation;

                    try
                    {
                        //NOTE: the RESTApi server further down doesnt throw exceptions for network errors, therefore this solution
                        mailSent = RestDataProvider.Client.SendMail(message);
                    }
                    catch (Exception e)
                    {
                        // Send errors are caught separately so they are logged apart from errors
                        // in building the message.
                        Debug.WriteLine("In SendMail(): " + e);
                        mailSent = false;
                    }
                }
            }
            catch (Exception e)
            {
                // Catches message-building errors, including a null address or a recipient that
                // MailAddressCollection rejects.
                Debug.WriteLine("In SendMail(): " + e);
                mailSent = false;
            }
            return mailSent;
        }

        #region LicenseFunctions

        /// <summary>
        /// Reads the license record keyed by device id. There is no catch here, so exceptions reach
        /// the caller; GenerateEcuLicense relies on its own catch for that.
        /// </summary>
        internal static EcuLicenseInfo GetEcuLicense(string deviceID)
        {
            return RestDataProvider.Client.Get<EcuLicenseInfo>(deviceID);
        }

        /// <summary>
        /// Reads the session by Dongle_ID and generates a license with that session's licensing
        /// credentials; any lookup or generation error gives null.
        /// </summary>
        [Obsolete("Will be replaced with uniqueDeviceId parameter in future relase")]
        internal static EcuLicenseInfo GenerateEcuLicense(string exactDongleID, string deviceID, EcuLicenseTemplate licenseInfo)
        {
            try
            {
                // A missing record throws inside the shared worker when its fields are read, and
                // is reported as null.
                SessionSetup user = RestDataProvider.Client.Get<SessionSetup>("Dongle_ID", exactDongleID);
                return GenerateEcuLicense(user, deviceID, licenseInfo);
            }
            catch (Exception e)
            {
                Debug.WriteLine("Catched in GenerateEcuLicense: " + e);
                return null;
            }
        }
        /// <summary>
        /// Same as the Dongle_ID overload, but reads the session by unique device id; parameter
        /// order differs from that overload, so both can coexist.
        /// </summary>
        internal static EcuLicenseInfo GenerateEcuLicense(string deviceID, EcuLicenseTemplate licenseInfo, string uniqueDeviceId)
        {
            try
            {
                // The session supplies the database credentials and creator id put into the
                // request.
                SessionSetup user = RestDataProvider.Client.GetFromDatabase<SessionSetup>(uniqueDeviceId);
                return GenerateEcuLicense(user, deviceID, licenseInfo);
            }
            catch (Exception e)
            {
                Debug.WriteLine("Catched in GenerateEcuLicense: " + e);
                return null;
            }
        }

        /// <summary>
        /// Turns a license template into a request, fills in the session's licensing credentials,
        /// creator id and the device id, and posts it. Success is then confirmed by reading the
        /// license back: it counts only if the stored device id matches and the license text is
        /// non-empty. Any failed step returns null.
        /// </summary>
        private static EcuLicenseInfo GenerateEcuLicense(SessionSetup userData, string deviceID, EcuLicenseTemplate licenseInfo)
        {
            try
            {
                //we use serialize/deserialize for a deep copy
                var reqData = JsonConvert.DeserializeObject<EcuLicenseRequest>(JsonConvert.SerializeObject(licenseInfo));

                // Credentials come from the session record, not from the template, so the
                // template's values, if it has any, are replaced.
                reqData.User = userData.LicensingDatabaseUsername;
                reqData.Password = userData.LicensingDatabasePassword;

                // Records which user created the license.
                reqData.CreatedFromUniqueUserId = userData.UniqueUserId;

                // Set after the copy so the device id always wins over any value carried by the
                // template.
                reqData.DeviceID = deviceID;
                // A false post result ends here with null, without reading back.
                if (RestDataProvider.Client.Post(reqData))
                {
                    // Read back by the id just sent, so a license returned for another device is
                    // rejected by the check below.
                    var license = GetEcuLicense(reqData.DeviceID);
                    // A record with null or empty license text counts as not generated even if the
                    // post succeeded.
                    if (license.DeviceID == reqData.DeviceID && license.License != "" && license.License != null)
                    {
                        return license;
                    }
                    return null;
                }
                return null;
            }
            catch (Exception e)
            {
                Debug.WriteLine("Catched in GenerateEcuLicense: " + e);
                return null;
            }
        }

        #endregion


        /// <summary>
        /// Writes the list to directoryPath/fileName.csv as semicolon-separated text, one header
        /// line of JsonProperty names and one line per item, in the order of T's public properties.
        /// Every line starts with a space, columns are separated by ";" without a trailing one, and
        /// null values are written as NULL. A property without a JsonProperty attribute makes attr
        /// null, the read throws, and the method returns false; any other exception also gives
        /// false, with nothing logged.
        /// </summary>
        internal static bool StoreToCsvFile<T>(List<T> ListToStore, string directoryPath, string fileName) where T : ClassDef
        {
            try
            {
                // Used to wrap values containing the separator and, doubled, to escape quotes
                // inside them.
                string QUOTE = "\"";
                // Despite the name, the separator is a semicolon.
                string COMMA = ";";
                var csvStringTotal = new StringBuilder();

                Type t = typeof(T);
                // GetProperties returns only public properties; their order is whatever reflection
                // reports and is used for both header and rows.
                var properties = t.GetProperties();

                // Starts with a space, so the first header name is written as " name"; data lines
                // do the same below.
                string colomnHeader = " ";

                foreach (var prop in properties)
                {
                    // The header uses the JSON name, not the C# property name, so the CSV columns
                    // match the server's field names.
                    JsonPropertyAttribute attr = (JsonPropertyAttribute)Attribute.GetCustomAttribute(prop, typeof(JsonPropertyAttribute));
                    string jsonValue = attr.PropertyName;

                    colomnHeader += jsonValue;

                    // Compared with the last property so the separator goes between columns only;
                    // for three properties the header is " a;b;c".
                    if (!prop.Equals(properties.Last())) { colomnHeader += COMMA; }
                }
                // AppendLine uses Environment.NewLine, so line endings follow the platform the
                // code runs on.
                csvStringTotal.AppendLine(colomnHeader);

                // An empty list still writes a file holding just the header line.
                foreach (var rep in ListToStore)
                {
                    // Each row starts with a space, mirroring the header, so columns stay aligned
                    // with it.
                    string newLine = " ";

                    foreach (var prop in properties)
                    {
                        // The attribute is read again per row only for the same null check as the
                        // header; its value is not used in the row.
                        JsonPropertyAttribute attr = (JsonPropertyAttribute)Attribute.GetCustomAttribute(prop, typeof(JsonPropertyAttribute));
                        string jsonValue = attr.PropertyName;

                        // GetValue is called twice per non-null value; for a row with values "a",
                        // "b;c" and null the line becomes " a;\"b;c\";NULL".
                        if (prop.GetValue(rep) != null)
                        {
                            //intputstring should not contain commas (<comma>) --> use quotation marks (<quote>) around that input
                            string inputString = prop.GetValue(rep).ToString();
                            // The separator is ";", so only values containing it are wrapped in
                            // quotes, with their own quotes doubled.
                            if (inputString.Contains(';')) { newLine += QUOTE + inputString.Replace(QUOTE, QUOTE + QUOTE) + QUOTE; }
                            else { newLine += inputString; }
                        }
                        else { newLine += "NULL"; }

                        // Same last-column test as the header, so rows and header have equal
                        // column counts.
                        if (!prop.Equals(properties.Last())) newLine += COMMA;
                    }
                    // One line per item, in list order.
                    csvStringTotal.AppendLine(newLine);
                }

                // GetFullPath resolves a relative directoryPath against the current working
                // directory.
                var filePath = Path.Combine(Path.GetFullPath(directoryPath), fileName + ".csv");
                // CreateDirectory does nothing if the folder already exists, so this must come
                // before the write but is safe to repeat.
                Directory.CreateDirectory(Path.GetFullPath(directoryPath));
                // Encoding.UTF8 writes a byte-order mark at the start; an existing file of the
                // same name is replaced.
                File.WriteAllText(filePath, csvStringTotal.ToString(), Encoding.UTF8);
            }
            catch (Exception)
            {
                // No logging here, unlike the other helpers; the caller only gets false.
                return false;
            }
            // True only after the write completed without an exception.
            return true;
        }

        /// <summary>
        /// Returns a new list with users in ascending order of LicenseValidUntil ("yyyy-MM-dd"),
        /// leaving the input list unchanged. It picks the earliest remaining user each round and
        /// removes it, so it takes about n² comparisons. A missing or unparseable date becomes
        /// DateTime.MinValue and sorts first. Equal dates don't keep input order: for two users A
        /// then B with the same date, B comes first.
        /// </summary>
        internal static List<SessionSetup> SortUsersByLicenseValitiyDate(List<SessionSetup> ListToSort)
        {
            List<SessionSetup> tempList = new List<SessionSetup>();
            // Works on a copy so removing picked users never changes the caller's list.
            tempList.AddRange(ListToSort);

            List<SessionSetup> sortedList = new List<SessionSetup>();

            // Each round moves exactly one user to the result, so the loop ends after as many
            // rounds as there were users.
            while (tempList.Count() > 0)
            {
                DateTime itterationDate;
                // The last remaining user is the starting candidate; the TryParseExact result is
                // ignored, so a failed parse leaves the default date.
                DateTime.TryParseExact(tempList.Last().LicenseValidUntil, "yyyy-MM-dd", null, DateTimeStyles.None, out itterationDate);
                SessionSetup itterationUser = tempList.Last();

                // A candidate is replaced only by a strictly earlier date, so among equal earliest
                // dates the last user holds unless an earlier one was reached first.
                for (int i = 0; i < tempList.Count; i++)
                {
                    DateTime comparisonDate;
                    // Passing null as the provider uses the current culture, which makes no
                    // difference for this all-digit format.
                    DateTime.TryParseExact(tempList[i].LicenseValidUntil, "yyyy-MM-dd", null, DateTimeStyles.None, out comparisonDate);
                    SessionSetup comparisonUser = tempList[i];

                    if (itterationDate.CompareTo(comparisonDate) > 0)
                    {
                        itterationDate = comparisonDate;
                        itterationUser = comparisonUser;
                    }
                }
                sortedList.Add(itterationUser);
                // Remove deletes the first element equal to the picked user, so each pick shrinks
                // the working list by one.
                tempList.Remove(itterationUser);
            }

            return sortedList;
        }
        /// <summary>
        /// Same selection sort as SortUsersByLicenseValitiyDate, ordered by LastLicenseRefresh
        /// instead, with the same MinValue-first and tie behavior.
        /// </summary>
        internal static List<SessionSetup> SortUsersByLicenseRefreshDate(List<SessionSetup> ListToSort)
        {
            List<SessionSetup> tempList = new List<SessionSetup>();
            // The caller's list is copied and never modified.
            tempList.AddRange(ListToSort);

            List<SessionSetup> sortedList = new List<SessionSetup>();

            while (tempList.Count() > 0)
            {
                DateTime itterationDate;
                // Starting candidate is the last remaining user; unparseable dates count as
                // DateTime.MinValue.
                DateTime.TryParseExact(tempList.Last().LastLicenseRefresh, "yyyy-MM-dd", null, DateTimeStyles.None, out itterationDate);
                SessionSetup itterationUser = tempList.Last();

                // The foreach only reads tempList; the removal happens after the loop ends, so the
                // enumeration is not disturbed.
                foreach (SessionSetup User in tempList)
                {
                    DateTime comparisonDate;
                    DateTime.TryParseExact(User.LastLicenseRefresh, "yyyy-MM-dd", null, DateTimeStyles.None, out comparisonDate);
                    SessionSetup comparisonUser = User;

                    // Only a strictly earlier date replaces the candidate.
                    if (itterationDate.CompareTo(comparisonDate) > 0)
                    {
                        itterationDate = comparisonDate;
                        itterationUser = comparisonUser;
                    }
                }
                sortedList.Add(itterationUser);
                // Removing the picked user ensures progress on each round.
                tempList.Remove(itterationUser);
            }

            return sortedList;
        }

        #region FleetManager / LicensePool management

        /// <summary>
        /// Fetches every user and every license pool from the server and then resolves the managers
        /// in memory, so each call reads both whole tables.
        /// </summary>
        internal static List<SessionSetup> GetAssociatedFleetmanagersToUsers(List<SessionSetup> ListOfUsers)
        {
            List<SessionSetup> AllUsers = RestDataProvider.Client.Get<SessionSetup>();
            List<AccessControl> AllLicensePools = RestDataProvider.Client.Get<AccessControl>();

            return GetAssociatedFleetmanagersToUsers(ListOfUsers, AllUsers, AllLicensePools);
        }
        /// <summary>
        /// Collects the fleet managers responsible for any of the given users. Each user is matched
        /// to the first pool with the same ProjectCode; users without a pool are skipped. Managers
        /// found through several users appear once, compared by Dongle_ID, in the order first
        /// found.
        /// </summary>
        internal static List<SessionSetup> GetAssociatedFleetmanagersToUsers(List<SessionSetup> ListOfUsers, List<SessionSetup> AllUsers, List<AccessControl> AllLicensePools)
        {
            List<SessionSetup> ListOfFleetManger = new List<SessionSetup>();

            foreach (SessionSetup User in ListOfUsers)
            {
                // Find returns the first match, so a second pool with the same project code is
                // never considered.
                var LicensePool = AllLicensePools.Find(item => item.ProjectCode == User.ProjectCode);
                if (LicensePool != null)
                {
                    // Passing the preloaded lists avoids a server round trip per user.
                    var myFleetmanagerList = GetAssociatedFleetmanagersToLicensePool(LicensePool, AllUsers, AllLicensePools);

                    foreach (var Fleetmanager in myFleetmanagerList)
                    {
                        // Duplicates are detected by Dongle_ID, not by reference, because the same
                        // manager can come back from different pools.
                        if (!ListOfFleetManger.Exists(item => item.Dongle_ID == Fleetmanager.Dongle_ID))
                        {
                            ListOfFleetManger.Add(Fleetmanager);
                        }
                    }
                }
            }
            return ListOfFleetManger;
        }
        /// <summary>
        /// Returns the fleet managers of the pool's fleet who either share the pool's project code
        /// or whose own pool lists that code in FleetManagerProjectCode. Managers are users whose
        /// IsFleetManager is exactly the string "1"; a manager with no pool of its own is never
        /// returned, even when sharing the project code.
        /// </summary>
        internal static List<SessionSetup> GetAssociatedFleetmanagersToLicensePool(AccessControl LicensePool, List<SessionSetup> AllUsers, List<AccessControl> AllLicensePools)
        {
            List<SessionSetup> ListOfFleetManger = new List<SessionSetup>();

            List<string> CurrentPrjCodes;
            AccessControl MyLicensePool;

            // Fleet names are compared with Equals, which is case-sensitive; only the pool's fleet
            // is searched.
            var FleetManagers = AllUsers.FindAll(item => item.FleetName.Equals(LicensePool.FleetName) && item.IsFleetManager == "1");
            foreach (var Fleetmanager in FleetManagers)
            {
                // The manager's own pool is found by the manager's project code, and its list of
                // extra codes decides which other pools the manager covers.
                MyLicensePool = AllLicensePools.Find(item => item.ProjectCode == Fleetmanager.ProjectCode);

                if (MyLicensePool != null)
                {
                    // Split does not trim, so the list must be written like "P1,P2"; in "P1, P2"
                    // the second code is " P2" and never matches.
                    CurrentPrjCodes = MyLicensePool.FleetManagerProjectCode.Split(',').ToList();
                    // Either condition is enough: P1 matches a pool P1 directly, or a manager of
                    // P1 whose pool lists "P1,P7" also matches pool P7.
                    if (Fleetmanager.ProjectCode == LicensePool.ProjectCode || CurrentPrjCodes.Exists(item => item == LicensePool.ProjectCode))
                    {
                        ListOfFleetManger.Add(Fleetmanager);
                    }
                }
            }
            return ListOfFleetManger;
        }

        /// <summary>
        /// Fetches all pools and all users from the server before resolving the manager's users in
        /// memory.
        /// </summary>
        internal static List<SessionSetup> GetAssociatedUsersToFleetmanager(SessionSetup Fleetmanager)
        {
            List<AccessControl> AllLicensePools = RestDataProvider.Client.Get<AccessControl>();
            List<SessionSetup> ListOfUsers = RestDataProvider.Client.Get<SessionSetup>();
            return GetAssociatedUsersToFleetmanager(Fleetmanager, ListOfUsers, AllLicensePools);
        }

        /// <summary>
        /// Uses the given user list but still fetches all license pools from the server.
        /// </summary>
        internal static List<SessionSetup> GetAssociatedUsersToFleetmanager(SessionSetup Fleetmanager, List<SessionSetup> ListOfUsers)
        {
            List<AccessControl> AllLicensePools = RestDataProvider.Client.Get<AccessControl>();
            return GetAssociatedUsersToFleetmanager(Fleetmanager, ListOfUsers, AllLicensePools);
        }

        /// <summary>
        /// Returns the users a fleet manager covers: those of the manager's own project code, then
        /// those of each other code listed in the pool of that project. A user whose IsFleetManager
        /// is not exactly "1" gets an empty list. The input lists are not modified.
        /// </summary>
        internal static List<SessionSetup> GetAssociatedUsersToFleetmanager(SessionSetup Fleetmanager, List<SessionSetup> ListOfUsers, List<AccessControl> AllLicensePools)
        {
            List<SessionSetup> ListOfUsersToParse = new List<SessionSetup>();

            // Anything but the string "1", including null, means not a manager.
            if (Fleetmanager.IsFleetManager == "1")
            {
                // The manager itself has the same project code, so it is part of the returned
                // list.
                ListOfUsersToParse.AddRange(ListOfUsers.FindAll(item => item.ProjectCode.Equals(Fleetmanager.ProjectCode)));

                // Without a pool of the manager's own, only the users of the own project count.
                var AssociatedLicensePool = AllLicensePools.Find(item => item.ProjectCode.Equals(Fleetmanager.ProjectCode));
                if (AssociatedLicensePool == null)
                    return ListOfUsersToParse;

                // No trimming is done, so a listed code with surrounding spaces matches no user.
                var PrjCodesToParse = AssociatedLicensePool.FleetManagerProjectCode.Split(',');
                foreach (string PrjCode in PrjCodesToParse)
                {
                    // Skips the own code so its users, already added, aren't added a second time;
                    // a different code listed twice still adds its users twice.
                    if (PrjCode != Fleetmanager.ProjectCode)
                    {
                        ListOfUsersToParse.AddRange(ListOfUsers.FindAll(item => item.ProjectCode.Equals(PrjCode)));
                    }
                }
            }

            return ListOfUsersToParse;
        }



        /// <summary>
        /// Fetches all license pools from the server, then resolves the manager's pools in memory.
        /// </summary>
        internal static List<AccessControl> GetAssociatedLicensePoolsToFleetmanager(SessionSetup Fleetmanager)
        {
            List<AccessControl> AllLicensePools = RestDataProvider.Client.Get<AccessControl>();
            return GetAssociatedLicensePoolsToFleetmanager(Fleetmanager, AllLicensePools);
        }

        /// <summary>
        /// Returns the manager's own pool first, then each listed pool that exists, each project
        /// code once. Codes with no pool are ignored, and a manager without a pool gets an empty list.
        /// </summary>
        internal static List<AccessControl> GetAssociatedLicensePoolsToFleetmanager(SessionSetup Fleetmanager, List<AccessControl> AllLicensePools)
        {
            List<AccessControl> AssociatedLicensePools = new List<AccessControl>();

            // A user whose IsFleetManager is not exactly "1" gets an empty list.
            if (Fleetmanager.IsFleetManager == "1")
            {
                // The first pool with the manager's project code counts as the manager's own pool.
                var AssociatedLicensePool = AllLicensePools.Find(item => item.ProjectCode.Equals(Fleetmanager.ProjectCode));
                if (AssociatedLicensePool == null)
                    return AssociatedLicensePools;

                // Split does not trim, so " P2" in "P1, P2" finds no pool.
                var PrjCodes = AssociatedLicensePool.FleetManagerProjectCode.Split(',');
                // Added before the loop so it comes first and so its code already counts as
                // present when the list names it again.
                AssociatedLicensePools.Add(AssociatedLicensePool);
                
                foreach (var PrjCode in PrjCodes)
                {
                    var licensePool = AllLicensePools.Find(item => item.ProjectCode.Equals(PrjCode));

                    // Each listed code is looked up separately; the Exists check drops codes
                    // already added, including the manager's own.
                    if (licensePool != null && !AssociatedLicensePools.Exists(item => item.ProjectCode.Equals(PrjCode))) 
                    { 
                        AssociatedLicensePools.Add(licensePool);
                    }
                }
            }

            return AssociatedLicensePools;
        }

        #endregion

        /// <summary>
        /// Reads the session record for the fixed uniqueUserId "11111" and reports success only if
        /// the returned record carries that same id. Any exception, a null result or a record with
        /// a different id counts as unreachable and prints a debug message.
        /// </summary>
        internal static bool CheckRestApiConnection()
        {
            try
            {
                // The id is compared back below, so this check depends on a record with that id
                // existing on the server.
                SessionSetup myData = RestDataProvider.Client.Get<SessionSetup>("uniqueUserId", "11111");

                //If we couldnt access DB, a dummy entry is returned, but: UniqueUserId == "" || null
                if (myData != null && myData.UniqueUserId == "11111")
                {
                    // Only this path returns true; every other path falls through to the debug
                    // print.
                    return true;
                }
            }
            catch (Exception) { }
            // Debug.Print, like Debug.WriteLine, stays in the build because of the DEBUG
            // definition at the top of the file.
            Debug.Print("CheckRestApiConnection() failed to reach server.");

            return false;
        }
    }
}
