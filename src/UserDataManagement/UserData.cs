/*
 * Keeps one process-wide licence record (SessionSetup) for the running tool, loads it from an
 * encrypted local file, refreshes it from a REST server, and decides whether the current session
 * is licensed. InitModule is the entry point. It stores the caller's versions, software type and
 * file path, then tries the local file, then the server, then a migration of a server record keyed
 * by an older drive-derived id, and finally runs CheckLicensedSession. The DataAvailable flag
 * gates the data properties, which throw InvalidOperationException until a record has been loaded.
 * A passing check is cached for LicenseCheckIntervalMinutes, and the clock sanity check is cached
 * for the life of the instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using RestApi.TableDefinition;
using System.Linq;
using System.IO;
using UserDataManagement;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Globalization;

namespace UserDataManagement
{
    /// <summary>
    /// Singleton: the constructor is protected and the static _data field holds the only instance,
    /// so callers reach it through Data.
    /// </summary>
    internal class UserData
    {
        /// <summary>
        /// Selects which version field UpdateServerLicenseEntry writes to the server record and
        /// which usage rules CheckLicensedSession applies.
        /// </summary>
        internal enum SoftwareType
        {
            EnableTool,
			EnableToolDll,
			SDK
		}

        /// <summary>
        /// A passing CheckLicensedSession result is reused for this many minutes. Within that
        /// window the method returns OK without looking at the record or at DataAvailable.
        /// </summary>
        private const double LicenseCheckIntervalMinutes = 30;      //interval in minutes that a check of license data will be executed ACTUALLY MAKES API REQUEST   /* 30  */
        /// <summary>
        /// Used by GetRemaindaysUntilNextOnlineRefresh. A LastLicenseRefresh 10 days ago leaves 45
        /// - 10 = 35 days, and one 45 or more days ago leaves 0, which fails the session check.
        /// </summary>
        private const int DaysUntilNextOnlineRefresh = 45;          //Days after which SessionSetup data was not refreshed for a user and tool will throw error  /* 45 */
        /// <summary>
        /// Time of the last passing check. DateTime.MinValue makes the elapsed minutes huge, so the
        /// next CheckLicensedSession re-evaluates the record.
        /// </summary>
        private DateTime LastValidLicenseCheck;

        private static UserData _data = new UserData();
        /// <summary>
        /// True once UserLicenseData holds a record from the file or the server; every data
        /// property throws while it is false.
        /// </summary>
        private bool DataAvailable;
        private SessionSetup UserLicenseData;
        private System.Version MinRequiredSessionSetupVersion;
        private System.Version ToolVersion;
        private SoftwareType UserSoftwareType;
        private string SessionSetupPath;

        internal static UserData Data
        {
            get { return _data; }
        }

        protected UserData()
        {
            LastValidLicenseCheck = DateTime.MinValue;
            DataAvailable = false;
            // An empty record keeps UserLicenseData non-null before any load, so code that reads
            // its fields does not hit null.
            UserLicenseData = new SessionSetup();
            MinRequiredSessionSetupVersion = new System.Version(int.MaxValue, int.MaxValue); //prevent entries from being allowed by default
            ToolVersion = new System.Version(0, 0);
            UserSoftwareType = SoftwareType.EnableTool;
            SessionSetupPath = "Session_Setup.xml";
        }
        
        /// <param name="minRequiredSessionSetupVersion">Minimum required version of SessionSetup datatable on server</param>
        /// <param name="toolVersion">Version of tool that wants to use this module</param>
        /// <param name="softwareType">Type of Software using this module</param>
        /// <param name="sessionSetupPath">Path to store Session_Setup.xml</param>
        /// <returns>true, if module can be used</returns>
        internal bool InitModule(System.Version minRequiredSessionSetupVersion, System.Version toolVersion, SoftwareType softwareType, string sessionSetupPath, out LicenseResponse response)
        {
            MinRequiredSessionSetupVersion = minRequiredSessionSetupVersion;
            ToolVersion = toolVersion;
            UserSoftwareType = softwareType;
            SessionSetupPath = sessionSetupPath;
            // Cleared so that a record from an earlier InitModule call is not treated as loaded
            // until the file or the server supplies one again.
            DataAvailable = false;

            //try to load session setup from local file first (i.e. no server connection)
            if(File.Exists(SessionSetupPath))
                LoadFromFile(SessionSetupPath);

            //try to get dataRecord from server and update local entry, set ready to use if both succeed
            try
            {
                // The && short-circuits, so a successful server refresh skips the migration.
                // UpdateLicenseData clears DataAvailable when the server is reachable, so a
                // reachable server without a matching record also leads here even if the file had
                // loaded. An unreachable server leaves the file data in use.
                if (!UpdateLicenseData() && !DataAvailable)
                {
                    bool clientUpdated = false;
                    bool oldLicenseEntryExists = false;
                    // HandleOldSessionSetupEntry rewrites a server record found by the older id so
                    // that it carries this device's id. Only after that can the second
                    // UpdateLicenseData find the record.
                    if (HandleOldSessionSetupEntry(out oldLicenseEntryExists))
                    {
                        clientUpdated = UpdateLicenseData();
                    }
                    else
                        clientUpdated = false;

                    // Returns early only when an old entry existed but the refreshed record could
                    // not be loaded. With no old entry, control falls through to
                    // CheckLicensedSession, which evaluates whatever data is present.
                    if (clientUpdated == false && oldLicenseEntryExists == true)
                    {
                        Debug.Print("Old license entry found but could not update license data from sever!");
                        response = LicenseResponse.UPDATE_LICENSE_ERROR;
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                    // Server errors are only logged; the licence decision below still runs on any
                    // data loaded from the file.
                    Debug.Print("Exception while gettings user license from server: "+ex.ToString());
            }

            try {
                // Both the result and the response come from CheckLicensedSession. Any exception
                // there, such as GetBool rejecting an AllowDllUsage value, becomes FAIL.
                return CheckLicensedSession(out response);
            }
            catch(Exception)
            {
                response = LicenseResponse.FAIL;
                return false;
            }
        }

        /// <summary>
        /// The values are bit flags, so a failed check ORs several reasons together. For example,
        /// FAIL | EXPIRED | TOOL_OUTDATED = 1 + 2 + 32 = 35. OK is 0, so compare for equality
        /// rather than testing it as a bit.
        /// </summary>
        [Flags]
        internal
        enum LicenseResponse
        {
            OK = 0,
            FAIL = 1,
            EXPIRED = 2,
            ONLINE_REFRESH_REQUIRED = 4,
            HW_ID_NOTFOUND = 8,
            SESSIONSETUP_VERSION_OUTDATED = 16,
            TOOL_OUTDATED = 32,
            USAGE_DENIED = 64,
            DEACTIVATED = 128,
            LIC_MISSING = 256,
            NO_SERVER_CONNECTION = 512,
            UPDATE_LICENSE_ERROR = 1024
        }

        /// <summary>
        /// Numeric fields are stored as strings and parsed by GetDouble, which throws
        /// ArgumentException on text it cannot parse. Unlike the bool properties below, these
        /// numeric getters do not catch that exception.
        /// </summary>
        internal double UniqueUserId
        {
            get
            {
                if (DataAvailable)
                    return GetDouble(UserLicenseData.UniqueUserId);
                throw new InvalidOperationException("No data available");
            }
        }

        internal double EnableToolTargetVersion
        {
            get
            {
                if (DataAvailable)
                    return GetDouble(UserLicenseData.EnableToolTargetVersion);
                throw new InvalidOperationException("No data available");
            }
        }

        internal double MinimumRequiredEnableToolVersion
        {
            get
            {
                if (DataAvailable)
                    return GetDouble(UserLicenseData.MinimumRequiredEnableToolVersion);
                throw new InvalidOperationException("No data available");
            }
        }

        /// <summary>
        /// Days until LicenseValidUntil plus one, or 0 when the system clock check fails; see
        /// GetRemainingDays for the arithmetic.
        /// </summary>
        internal double RemainingDays
        {
            get
            {
                if (DataAvailable)
                    return GetRemainingDays(UserLicenseData.LicenseValidUntil);
                throw new InvalidOperationException("No data available");
            }
        }
        /// <summary>
        /// Days left before an online refresh is due, computed from LastLicenseRefresh; 0 means a
        /// refresh is already required.
        /// </summary>
        internal int RemainingDaysUntilRefresh
        {
            get
            {
                if (DataAvailable)
                    return GetRemaindaysUntilNextOnlineRefresh(UserLicenseData.LastLicenseRefresh);
                throw new InvalidOperationException("No data available");
            }
        }

        /// <summary>
        /// The bool properties map "1"/"true" and "0"/"false" through GetBool. They return false
        /// instead of throwing when the field holds any other text or is null.
        /// </summary>
        internal bool ShowLicensingTab
        {
            get
            {
                if (DataAvailable)
                {
                    try { return GetBool(UserLicenseData.ShowLicensingTab); }
                    catch (Exception)
                    { return false; }
                }
                throw new InvalidOperationException("No data available");
            }
        }

        internal bool ShowEolTab
        {
            get
            {
                if (DataAvailable)
                {
                    try { return GetBool(UserLicenseData.ShowEolTab); }
                    catch (Exception)
                    { return false; }
                }
                throw new InvalidOperationException("No data available");
            }
        }

        internal bool CreateInstantSnapshot
        {
            get
            {
                if (DataAvailable)
                {
                    try { return GetBool(UserLicenseData.CreateInstantSnapshot); }
                    catch (Exception)
                    { return false; }
                }
                throw new InvalidOperationException("No data available");
            }
        }

        internal bool AllowFileDecryption
        {
            get
            {
                if (DataAvailable)
                {
                    try { return GetBool(UserLicenseData.AllowFileDecryption); }
                    catch (Exception)
                    { return false; }
                }
                throw new InvalidOperationException("No data available");
            }
        }

        internal bool UploadInstantSnapshotFtp
        {
            get
            {
                if (DataAvailable)
                {
                    try { return GetBool(UserLicenseData.UploadInstantSnapshotFtp); }
                    catch (Exception)
                    { return false; }
                }
                throw new InvalidOperationException("No data available");
            }
        }

        internal bool IsActiveLicense
        {
            get
            {
                if (DataAvailable)
                {
                    try { return GetBool(UserLicenseData.IsActiveLicense); }
                    catch (Exception)
                    { return false; }
                }
                throw new InvalidOperationException("No data available");
            }
        }

        internal bool IsFleetManager
        {
            get
            {
                if (DataAvailable)
                {
                    try { return GetBool(UserLicenseData.IsFleetManager); }
                    catch (Exception)
                    { return false;}
                }
                throw new InvalidOperationException("No data available");
            }
        }

        internal String SoftwareReleasePackageVersion
        {
            get
            {
                if (DataAvailable)
                    return UserLicenseData.SoftwareReleasePackageVersion;
                throw new InvalidOperationException("No data available");
            }
        }

        internal String SoftwareReleasePackageInstalled
        {
            get
            {
                if (DataAvailable)
                    return UserLicenseData.SoftwareReleasePackageInstalled;
                throw new InvalidOperationException("No data available");
            }
            // The setter first refreshes from the server so the write applies to the latest
            // record, then pushes the whole record back. The local file is saved during that
            // refresh, before the new value is assigned, so the file does not carry this value.
            set
            {
                if (DataAvailable)
                {
                    UpdateLicenseData();
                    UserLicenseData.SoftwareReleasePackageInstalled = value;
                    RestApi.RestDataProvider.Client.Update(UserLicenseData);
                }
                else
                    throw new InvalidOperationException("No data available");
            }
        }

        internal String FleetName
        {
            get
            {
                if (DataAvailable)
                    return UserLicenseData.FleetName;
                throw new InvalidOperationException("No data available");
            }
        }

        internal String UserName
        {
            get
            {
                if (DataAvailable)
                    return UserLicenseData.UserName;
                throw new InvalidOperationException("No data available");
            }
        }

        internal String UserSurName
        {
            get
            {
                if (DataAvailable)
                    return UserLicenseData.UserSurname;
                throw new InvalidOperationException("No data available");
            }
        }

        internal String UserEmail
        {
            get
            {
                if (DataAvailable)
                    return UserLicenseData.UserEmail;
                throw new InvalidOperationException("No data available");
            }
        }

        /// <summary>
        /// One parsed permission entry. The text form is role-oem-client-project: four parts
        /// separated by '-', with entries separated by ';'.
        /// </summary>
        internal
        struct ProjectPermission
        {
            internal readonly int UserRole;
            internal readonly string OemID;
            internal readonly string ClientID;
            internal readonly string ProjectID;

            internal ProjectPermission(int userRole, string oemID, string clientID, string projectID)
            {
                UserRole = userRole;
                OemID = oemID;
                ClientID = clientID;
                ProjectID = projectID;
            }
        }

        internal string ProjectPermissionString
        {
            get
            {
                if (DataAvailable)
                    return UserLicenseData.ProjectPermission;
                throw new InvalidOperationException("No data available");
            }
        }

        /// <summary>
        /// Returns the raw ';'-separated entries without parsing them; a null or empty field yields
        /// an empty list.
        /// </summary>
        internal List<string> ProjectPermissions
        {
            get
            {
                if (DataAvailable)
                {
                    try { return GetList(UserLicenseData.ProjectPermission); }
                    catch (Exception)
                    { return new List<string>(); }
                }
                throw new InvalidOperationException("No data available");
            }
        }

        internal List<string> HwidAccessList
        {
            get
            {
                if (DataAvailable)
                {
                    try { return GetList(UserLicenseData.HwidAccess); }
                    catch (Exception)
                    { return new List<string>(); }
                }
                throw new InvalidOperationException("No data available");
            }
        }

        /// <summary>
        /// Fetches the record keyed by this machine's device id and accepts it only if its
        /// UniqueDeviceId matches exactly. It then stamps usage and host details back to the server
        /// and saves the record to the encrypted file. Returns true only when the file save
        /// succeeds; the result of the server update is not considered.
        /// </summary>
        internal bool UpdateLicenseData()
        {
            // This call is outside the try, so the exception thrown when a UUID is missing reaches
            // the caller; InitModule catches it.
            string userUniqueId = GetUniqueDeviceId();

            //check server connection
            if (CheckServerConnection())
            {
                //data may be outdated now since it was loaded from file
                DataAvailable = false;
            }

            //try to get get dataRecord from server
            try
            {
                SessionSetup dataRecord = RestApi.RestDataProvider.Client.GetFromDatabase<SessionSetup>(userUniqueId);

                //check record
                if (dataRecord != null && dataRecord.UniqueDeviceId != null && dataRecord.UniqueDeviceId == userUniqueId)
                {
                    // Resets the check cache so the freshly loaded record is evaluated on the next
                    // CheckLicensedSession instead of reusing an earlier OK.
                    LastValidLicenseCheck = DateTime.MinValue;
                    UserLicenseData = dataRecord;
                    DataAvailable = true;

                    // Changes dataRecord in place; because UserLicenseData is the same object, the
                    // file saved next includes the stamped versions and host details.
                    UpdateServerLicenseEntry(dataRecord, UserSoftwareType);

                    return SaveToFile(SessionSetupPath);
                }
            }
            catch (Exception ex)
            {
                Debug.Print("UserData failed to get SessionSetup from server");
            }

            // Reached when the fetch throws or the record is absent or belongs to another device.
            // DataAvailable then depends on whether the server was reachable above.
            return false;
        }

        /// <summary>
        /// Highest UserRole among the parsed permissions, or 0 if none parse. For example,
        /// "2-a-b-c;5-d-e-f" gives 5.
        /// </summary>
        internal int GetHighestUserRole()
        {
            if (!DataAvailable)
                throw new InvalidOperationException("No data available");

            List<ProjectPermission> permissions = GetPermissionValues();
            int highestRole = 0;
            foreach (var perm in permissions)
            {
                if (perm.UserRole > highestRole)
                    highestRole = perm.UserRole;
            }
            return highestRole;
        }

        /// <summary>
        /// Splits the field on ';' and each entry on '-'. An entry is skipped and logged unless it
        /// has exactly four parts and an integer role. For example, "3-A-B-C" gives role 3, while
        /// "3-A-B" has three parts and is skipped. An empty field gives one empty entry, which is
        /// skipped, so the result is an empty list.
        /// </summary>
        internal List<ProjectPermission> GetPermissionValues()
        {
            if (!DataAvailable)
                throw new InvalidOperationException("No data available");

            List<string> assignmentEntry = UserLicenseData.ProjectPermission.Split(';').ToList();
            List<ProjectPermission> retVal = new List<ProjectPermission>();

            foreach (string entry in assignmentEntry)
            {
                if (entry.Split('-').ToList().Count != 4)
                {
                    Debug.Print("Invalid entry in user ProjectPermission entry: " + entry);
                    continue;
                }

                List<string> assignment = entry.Split('-').ToList();
                try
                {
                    int role = Convert.ToInt32(assignment[0]);
                    retVal.Add(new ProjectPermission(role, assignment[1], assignment[2], assignment[3]));
                }
                catch (FormatException ex)
                {
                    Debug.Print("Invalid entry in user ProjectPermission entry: " + entry + ex);
                    continue;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Returns false with an empty SDKLicensing when the record has no SdkLicenseId, the
        /// session check fails, the fetch throws, or the fetched record lacks an id. The session
        /// check may pass from the cached result.
        /// </summary>
        internal bool GetSdkLicenseEntry(out SDKLicensing license)
        {
            license = new SDKLicensing();
            LicenseResponse response;
            if (string.IsNullOrWhiteSpace(UserLicenseData.SdkLicenseId) || !CheckLicensedSession(out response))
                return false;

            try
            {
                license = RestApi.RestDataProvider.Client.GetFromDatabase<SDKLicensing>(UserLicenseData.SdkLicenseId);

                //check record    
                if (license != null && !string.IsNullOrWhiteSpace(license.SdkLicenseId))
                    return true;
            }
            catch (Exception ex)
            {
            }
            // Replaces a null or id-less fetch result so that callers never receive null.
            license = new SDKLicensing();
            return false;
        }


        /// <summary>
        /// Looks for a server record whose Dongle_ID starts with the prefix from GetPartOfDongleID
        /// and which has no UniqueDeviceId yet. Such a record gets this machine's device id, a
        /// notification mail is sent, and the record is written back keyed by its Dongle_ID.
        /// OldLicenseEntryFound reports whether such a record existed; the return value reports
        /// whether the update succeeded.
        /// </summary>
        internal static bool HandleOldSessionSetupEntry(out bool OldLicenseEntryFound)
        {
            SessionSetup sessionSetup = null;
            string dogleIdBegin = GetPartOfDongleID();
            try
            {
                sessionSetup = RestApi.RestDataProvider.Client.GetLike<SessionSetup>("Dongle_ID", dogleIdBegin);
            }
            catch (Exception ex)
            {
                Debug.Print("RestAPI GetLike request for DongleId threw exception: "+ex);
            }
            
            // A record that already has a UniqueDeviceId is left alone, so an entry that was
            // migrated before is not reassigned by a later call.
            if (sessionSetup == null || sessionSetup.Dongle_ID == null || sessionSetup.Dongle_ID.StartsWith(dogleIdBegin) == false || string.IsNullOrWhiteSpace(sessionSetup.UniqueDeviceId) == false)
            {
                OldLicenseEntryFound = false;
                return false;
            }

            OldLicenseEntryFound = true;
            try
            {
                sessionSetup.UniqueDeviceId = GetUniqueDeviceId(); //update uniqueUserId

                string msg = 
                    "A user with old dongle id was updated to use the new id. \n" +  
                    "E-Mail of User: " + sessionSetup.UserEmail + "\n" + 
                    "Unique User ID: " + sessionSetup.UniqueUserId + "\n" +
                    "Fleet of User: " + sessionSetup.FleetName + "\n" +
                    "Project Code of User: " + sessionSetup.ProjectCode + "\n" +
                    "Old DongleId: " + sessionSetup.Dongle_ID + "\n" +
                    "New UniqueUserId: " + sessionSetup.UniqueDeviceId;

                // The mail goes out before the update, so it is sent even when Update then fails.
                // If sending throws, the update is skipped and false is returned.
                RestApi.RestHelperFunc.SendMail("licencemanager@vendor.example", "UserDataManagementModule: Changed UniqueUserId entry", "Manually changed user to new UniqueDeviceId", msg, " ");
                return RestApi.RestDataProvider.Client.Update("Dongle_ID", sessionSetup.Dongle_ID, sessionSetup);                
            }
            catch (Exception ex)
            {
                Debug.Print("error updating old SessionSetup entry with new uniqueUserId: "+ex);
                return false;
            }
        }

        /// <summary>
        /// Accepts "1", "0", and "true" or "false" in any letter case. Any other text throws
        /// ArgumentException, and a null entry throws NullReferenceException.
        /// </summary>
        private bool GetBool(string entry)
        {
            if (entry.Equals("1") || entry.ToLower().Equals("true"))
                return true;
            else if (entry.Equals("0") || entry.ToLower().Equals("false"))
                return false;

            throw new ArgumentException("Cannot convert entry to bool:" + entry);
        }

        /// <summary>
        /// Commas become dots and parsing is culture-invariant, so "1,5" and "1.5" both give 1.5. A
        /// null entry throws NullReferenceException.
        /// </summary>
        private double GetDouble(string entry)
        {
            double result;
            if (Double.TryParse(entry.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                return result;

            throw new ArgumentException("Cannot convert entry to double:" + entry);
        }

        private List<string> GetList(string entry)
        {
            if (String.IsNullOrEmpty(entry))
                return new List<string>();
            string[] sArray = entry.Split(';');
            return sArray.ToList();
        }

        /// <summary>
        /// The device id is the mainboard UUID and the Windows UUID joined by '~'. It throws if
        /// either part is null or empty, so callers must be ready to catch.
        /// </summary>
        internal static string GetUniqueDeviceId()
        {
            string mainboardUuid = HostSystemInfo.GetMainboardUuid();
            string windowsUuid = HostSystemInfo.GetWindowsUuid();

            if (mainboardUuid == null || mainboardUuid == "" || windowsUuid == null || windowsUuid == "")
            {
                Debug.WriteLine("Unexpected error: UniqueDeviceId returned null or empty");
                throw new Exception("Invalid UniqueDeviceId");
            }

            string result = mainboardUuid + "~" + windowsUuid;
            return result;
        }

        /// <summary>
        /// Uses the first hard-drive serial, or the device id when that serial fails
        /// IsHarddriveIdValid. The trailing ';' is part of the prefix that
        /// HandleOldSessionSetupEntry searches with and requires via StartsWith.
        /// </summary>
        internal static string GetPartOfDongleID()
        {
            string harddriveId = HostSystemInfo.GetHarddriveSerialNumbers()[0];

            if (!IsHarddriveIdValid(harddriveId))
                harddriveId = GetUniqueDeviceId();

            return harddriveId + ";";
        }

        /// <summary>
        /// Rejects a null or empty id, one shorter than 8 characters, and exact matches of the
        /// listed values.
        /// </summary>
        private static bool IsHarddriveIdValid(string harddriveId)
        {
            string[] invalidIds = { "000000000820", "0000_0000_0000_0000." };
            if (harddriveId == null || harddriveId == "" || harddriveId.Length < 8)
                return false;

            foreach (var id in invalidIds)
            {
                if (harddriveId.Equals(id))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Hands the current record to EncryptedUserData and writes it; any exception is reported
        /// as false.
        /// </summary>
        private bool SaveToFile(string path)
        {
            try
            {
                EncryptedUserData.SetSessionSetup(UserLicenseData);
                return EncryptedUserData.SaveToFile(path);
            }
            catch (Exception ex)
            {
                return false;
            }            
        }

        /// <summary>
        /// On any failure, the in-memory record is reset to an empty one and DataAvailable is
        /// cleared, so a failed load never leaves half-loaded data in use.
        /// </summary>
        private bool LoadFromFile(string path)
        {
            try
            {
                EncryptedUserData.LoadFromFile(path);
                UserLicenseData = EncryptedUserData.GetSessionSetup();
                DataAvailable = true;
                return true;
            }
            catch (Exception ex)
            {
                DataAvailable = false;
                UserLicenseData = new SessionSetup();
            }
            return false;  
        }

        /// <summary>
        /// Writes ToolVersion into the field that matches the software type, then sends the whole
        /// entry to the server. Returns the server's result, or false on an exception.
        /// </summary>
        private bool UpdateServerLicenseEntry(SessionSetup entry, SoftwareType type)
        {

            //indicated usage of current tool version
            switch (type)
            {
                case SoftwareType.EnableTool:
                    entry.CurrentEnableToolVersion = ToolVersion.ToString();
                    break;
                case SoftwareType.EnableToolDll:
                    entry.CurrentDllVersion = ToolVersion.ToString();
                    break;
                case SoftwareType.SDK:
                    entry.CurrentSdkVersion = ToolVersion.ToString();
                    break;
                default:
                    break;
            }

            try
            {
                //update hardware id and last refresh date
                if (entry.LastLicenseRefresh != DateTime.Now.ToString("yyyy-MM-dd"))
                {
                    entry.LastLicenseRefresh = DateTime.Now.ToString("yyyy-MM-dd");
                    entry.HostCpuId = HostSystemInfo.GetCpuId();
                    entry.HostCpuSpeed = HostSystemInfo.GetCpuClockSpeed();
                    // Invariant formatting plus the comma replacement keep the core-count text
                    // free of culture-specific separators.
                    entry.HostCpuCores = HostSystemInfo.GetCpuNumberOfCores().ToString(CultureInfo.InvariantCulture).Replace(',', '.');
                    entry.HostCpuManufacturer = HostSystemInfo.GetCpuManufacturer();
                    entry.HostCpuName = HostSystemInfo.GetCpuName();
                    entry.HostCpuVersion = HostSystemInfo.GetCpuVersion();
                    entry.HostOsVersion = HostSystemInfo.GetOsVersionInfo();
                    entry.HostScreenSize = HostSystemInfo.GetScreenResolutionString();
                    entry.HostWindowsUuid = HostSystemInfo.GetWindowsUuid();
                    entry.HostMainboardUuid = HostSystemInfo.GetMainboardUuid();
                }

                // The update is sent on every call, even when the host details were left unchanged
                // because the date already matched.
                return RestApi.RestDataProvider.Client.Update(entry);
            }
            catch (Exception ex)
            {
                Debug.Print("Exception while trying to update sessionSetup server entry: " + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Checks the loaded record against this machine, the clock and the tool version. A pass
        /// within LicenseCheckIntervalMinutes short-circuits to OK. Without data the result is
        /// LIC_MISSING, plus NO_SERVER_CONNECTION if the probe fails. Otherwise every condition
        /// must hold for OK. On failure, FAIL is combined with one flag for each failed condition
        /// and the cache is cleared.
        /// </summary>
        internal bool CheckLicensedSession(out LicenseResponse licenseResponse)
        {
            double licCheckDiff = (DateTime.Now - LastValidLicenseCheck).TotalMinutes;
            if (licCheckDiff < LicenseCheckIntervalMinutes) //use cached response
            {
                licenseResponse = LicenseResponse.OK;
                return true;
            }

            if (!DataAvailable)
            {
                licenseResponse = LicenseResponse.LIC_MISSING;
                if (!CheckServerConnection())
                    licenseResponse |= LicenseResponse.NO_SERVER_CONNECTION;
                return false;
            }

            SessionSetup dataRecord = UserLicenseData;
            string minimumRequiredToolVersion = "";
            bool statusIsActive = (dataRecord.ActualLicenseStatus == "active");
            // A value of "0" only selects the DEACTIVATED reason below; it is not part of the pass
            // condition.
            bool isNotActiveFleetmanager = (dataRecord.IsActiveLicense == "0");
            bool remainingDaysForLicense = (GetRemainingDays(dataRecord.LicenseValidUntil) > 0);
            bool refreshIntervalValid = (GetRemaindaysUntilNextOnlineRefresh(dataRecord.LastLicenseRefresh) > 0);
            bool hwIdCheckFailed = !CheckValidDeviceUuid(dataRecord.UniqueDeviceId);
            // Starts as outdated, so an unparsable SessionSetupVersion fails the check. With the
            // constructor's int.MaxValue minimum, every received version counts as outdated until
            // InitModule sets a real minimum.
            bool sessionSetupVersionOutdated = true;
            bool toolUsageDenied = true;
            bool licenseInfoMissing = false;

            System.Version receivedSessionSetupVersion;
            if (System.Version.TryParse(dataRecord.SessionSetupVersion, out receivedSessionSetupVersion))
                sessionSetupVersionOutdated = (receivedSessionSetupVersion < MinRequiredSessionSetupVersion);

            // EnableTool needs only an active status. EnableToolDll also needs AllowDllUsage to be
            // true, and GetBool throws if that field is not a recognised bool. SDK takes its
            // expiry, minimum version and usage status from the SdkLicenses record instead.
            switch (UserSoftwareType)
            {
                case SoftwareType.EnableTool:
                    minimumRequiredToolVersion = dataRecord.MinimumRequiredEnableToolVersion;
                    toolUsageDenied = !statusIsActive;
                    break;
                case SoftwareType.EnableToolDll:
                    minimumRequiredToolVersion = dataRecord.MinimumRequiredDllVersion;
                    toolUsageDenied = (!statusIsActive || !GetBool(dataRecord.AllowDllUsage));
                    break;
                case SoftwareType.SDK:
                    bool licFound, licStatusIsActive, licenseNotExpired;
                    string requiredToolVersion;
                    //check required Sdk version from SdkLicenses table
                    CheckSdkLicenseActive(out licFound, out licStatusIsActive, out licenseNotExpired, out requiredToolVersion);

                    licenseInfoMissing = !licFound;
                    // For SDK, the session record's own expiry result is overwritten by the SDK
                    // licence expiry.
                    remainingDaysForLicense = licenseNotExpired;
                    minimumRequiredToolVersion = requiredToolVersion;
                    toolUsageDenied = !licStatusIsActive;
                    break;
                default:
                    break;
            }

            //Abort if license info is missing for SDK
            if (licenseInfoMissing)
            {
                licenseResponse = LicenseResponse.LIC_MISSING;
                return false;
            }

            // An empty or unparsable minimum leaves this false, so the check fails with
            // TOOL_OUTDATED. ToolVersion 2.7 against a minimum of 2.6 passes, but against 2.7.1 it
            // fails, because 2.7 has no build part and compares lower.
            bool toolVersionHigherThanMinVersion = false;
            System.Version receivedMinimumRequiredToolVersion;
            if (System.Version.TryParse(minimumRequiredToolVersion, out receivedMinimumRequiredToolVersion))
                toolVersionHigherThanMinVersion = ToolVersion >= receivedMinimumRequiredToolVersion;
 
            if (statusIsActive && remainingDaysForLicense && refreshIntervalValid && !hwIdCheckFailed && !sessionSetupVersionOutdated && toolVersionHigherThanMinVersion && !toolUsageDenied)
            {
                licenseResponse = LicenseResponse.OK;
                // Only a full pass starts the cache window that the first lines of this method
                // reuse.
                LastValidLicenseCheck = DateTime.Now;
                Debug.WriteLine("checkLicensedSession(): true");
            }
            else
            {
                licenseResponse = LicenseResponse.FAIL;
                LastValidLicenseCheck = DateTime.MinValue;
                Debug.WriteLine("checkLicensedSession failed because: ");

                // DEACTIVATED is reported only when the status is not "active" and IsActiveLicense
                // is "0". Otherwise an inactive status shows up as USAGE_DENIED for EnableTool and
                // EnableToolDll.
                if (!statusIsActive && isNotActiveFleetmanager)
                {
                    Debug.WriteLine("License is set deactivated by Fleetmanager! Actual License Status:" + dataRecord.ActualLicenseStatus);
                    licenseResponse |= LicenseResponse.DEACTIVATED;
                }
                if (!remainingDaysForLicense)
                {
                    Debug.WriteLine("No remaining days left on license");
                    licenseResponse |= LicenseResponse.EXPIRED;
                }
                if (!refreshIntervalValid)
                {
                    Debug.WriteLine("No remaining days left until online refresh required");
                    licenseResponse |= LicenseResponse.ONLINE_REFRESH_REQUIRED;
                }
                if (hwIdCheckFailed)
                {
                    Debug.WriteLine("HW-IDs do no match registered HW-IDs of session setup");
                    licenseResponse |= LicenseResponse.HW_ID_NOTFOUND;
                }
                if (sessionSetupVersionOutdated)
                {
                    Debug.WriteLine("sessionSetupVersion < MIN_REQUIRED_SESSION_SETUP_VERSION " + dataRecord.SessionSetupVersion + " vs. " + MinRequiredSessionSetupVersion);
                    licenseResponse |= LicenseResponse.SESSIONSETUP_VERSION_OUTDATED;
                }
                if (!toolVersionHigherThanMinVersion)
                {
                    Debug.WriteLine("minimumRequiredToolVersion > CurrentVersion " + minimumRequiredToolVersion + " vs. " + ToolVersion.ToString());
                    licenseResponse |= LicenseResponse.TOOL_OUTDATED;
                }
                if(toolUsageDenied)
                {
                    Debug.WriteLine("Access for selected tool not allowed for this user. Tool: " + UserSoftwareType.ToString());
                    licenseResponse |= LicenseResponse.USAGE_DENIED;
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// The server counts as reachable only when a SessionSetup request by uniqueUserId with the
        /// fixed probe value returns a record carrying that same id. Exceptions and any other
        /// result count as unreachable.
        /// </summary>
        private bool CheckServerConnection()
        {
            try
            {
                var session = RestApi.RestDataProvider.Client.Get<SessionSetup>("uniqueUserId", "11111"); // use any unique value to trigger online request
                if (session != null && session.UniqueUserId == "11111")
                {
                    return true;
                }
            }
            catch (Exception e)
            {
            }
            Debug.Print("CheckServerConnection() failed to reach server.");

            return false;
        }

        /// <summary>
        /// Reads the SdkLicenses record named by the session record's SdkLicenseId. All outputs
        /// start as not found, inactive and expired. A missing id or an id-less result keeps them
        /// that way, so licFound is false and the caller returns LIC_MISSING.
        /// </summary>
        private void CheckSdkLicenseActive(out bool licFound, out bool licStatusIsActive, out bool licenseNotExpired, out string requiredToolVersion)
        {
            licStatusIsActive = false;
            licenseNotExpired = false;
            requiredToolVersion = "";
            licFound = false;

            string sdkLicenseId = UserLicenseData.SdkLicenseId;
            if (sdkLicenseId == null || sdkLicenseId == "") return;
            try
            {
                SDKLicensing entry = RestApi.RestDataProvider.Client.GetFromDatabase<SDKLicensing>(sdkLicenseId);

                if (entry == null || entry.SdkLicenseId == null || entry.SdkLicenseId == "")
                    return;

                licFound = true;
                licenseNotExpired = GetRemainingDays(entry.SdkLicenseValidUntil) > 0;
                licStatusIsActive = (entry.ActualSdkLicenseStatus == "active");
                requiredToolVersion = entry.MinimumRequiredSdkVersion;
            }
            catch (Exception e)
            {
                // licFound is still false here, so CheckLicensedSession returns LIC_MISSING before
                // it uses the required version set on this path.
                licStatusIsActive = false;
                licenseNotExpired = false;
                requiredToolVersion = "1000.0";
            }
        }

        /// <summary>
        /// Passes only when the stored id equals the id built from this machine now, compared
        /// ordinally. If the id cannot be built, that counts as a mismatch.
        /// </summary>
        private bool CheckValidDeviceUuid(string deviceId)
        {
            if (deviceId == null || deviceId == "") return false;

            bool hasUuidMatch = false;
            try  //only compare this for our use case (registered and maybe registered on multi device)
            {
                string currentUuid = GetUniqueDeviceId();
                hasUuidMatch = string.Equals(currentUuid, deviceId);
            }
            catch (Exception e)
            {
                hasUuidMatch = false;
            }


            return hasUuidMatch;
        }

        /// <summary>
        /// Whole days until expiry plus one, with Days truncating toward zero. An expiry 10.5 days
        /// ahead gives 10 + 1 = 11, one 0.5 days past gives 0 + 1 = 1, and one 1.5 days past gives
        /// -1 + 1 = 0. Convert.ToDateTime uses the current culture and throws on unparsable text.
        /// The result is 0 whenever VerifySystemDateAndTime fails.
        /// </summary>
        private double GetRemainingDays(string licenseValidUntil)
        {

            TimeSpan timeToAdd;
            if (licenseValidUntil != null)
            {
                timeToAdd = (Convert.ToDateTime(licenseValidUntil) - DateTime.Now);
            }
            else
            {
                // A null date gives a large negative day count, which fails the "> 0" checks in
                // the callers.
                timeToAdd = TimeSpan.MinValue;
            }

            double remainingDays = 0;
            if (VerifySystemDateAndTime())
            {
                Debug.WriteLine("Verify_SystemDateAndTime: Okay");
                remainingDays = timeToAdd.Days + 1;
            }
            else
            {
                Debug.WriteLine("Verify_SystemDataAndTime: Not Okay");
                remainingDays = 0;
            }

            Debug.WriteLine("getRemainingDays() " + remainingDays.ToString(CultureInfo.InvariantCulture));
            return remainingDays;
        }

        /// <summary>
        /// Returns 45 minus the whole days since LastLicenseRefresh; a refresh 10 days ago gives
        /// 35. The result is 0 when the refresh was 45 or more days ago, when the date lies in the
        /// future or cannot be parsed, or when the clock check fails.
        /// </summary>
        private int GetRemaindaysUntilNextOnlineRefresh(string lastLicenseRefreshEntry)
        {
            int daysUntilNextOnlineRefresh = 0;
            if (VerifySystemDateAndTime())
            {
                int daysRemaining = int.MaxValue;
                try
                {
                    daysRemaining = (DateTime.Now - Convert.ToDateTime(lastLicenseRefreshEntry)).Days;
                }
                catch
                {
                    daysRemaining = int.MaxValue;
                }
                if (daysRemaining < DaysUntilNextOnlineRefresh && daysRemaining >= 0)
                {
                    daysUntilNextOnlineRefresh = (DaysUntilNextOnlineRefresh - daysRemaining);
                }

            }
            else
            {
                daysUntilNextOnlineRefresh = 0;
            }

            Debug.WriteLine("getRemaindaysUntilNextOnlineRefresh() " + daysUntilNextOnlineRefresh);
            return daysUntilNextOnlineRefresh;
        }

        /// <summary>
        /// These flags cache VerifySystemDateAndTime. Every path sets them, and nothing resets
        /// them, so the result holds for the life of the instance.
        /// </summary>
        private volatile bool _verifiedSystemDateAndTimeThisSession = false;
        private volatile bool _verificationResult = false;

        /// <summary>
        /// The result is cached for the life of this instance, so only the first call scans the
        /// disk. If the scan throws, the clock is treated as untrusted. The check fails when the
        /// newest file write time in the system drive's root is at least 24 hours later than
        /// DateTime.Now.
        /// </summary>
        internal bool VerifySystemDateAndTime()
        {
            if (_verifiedSystemDateAndTimeThisSession) //only check once per session
            {
                return _verificationResult;
            }

            try
            {
                DateTime mostRecentFileWriteTime = DateTime.MinValue;
                // The root of the drive the system runs from (C:\ on Windows, / elsewhere), found
                // through the runtime's own library.
                DirectoryInfo rootDirectory = new DirectoryInfo(Path.GetPathRoot(typeof(object).Assembly.Location));
                int filesScanned = 0;
                foreach (var directory in rootDirectory.GetDirectories())
                {
                    var files = rootDirectory.GetFiles();

                    foreach (var file in files)
                    {
                        filesScanned++;
                        if (file.LastWriteTime > mostRecentFileWriteTime)
                        {
                            mostRecentFileWriteTime = file.LastWriteTime;
                        }
                    }
                }
                Debug.WriteLine(filesScanned + " files scanned in " + rootDirectory.FullName + " -> Most recent file found: " + mostRecentFileWriteTime.ToString(CultureInfo.InvariantCulture));

                // Positive when the newest write time lies ahead of the current clock. A file
                // stamped 30 hours after now gives 30 and fails. An empty scan leaves MinValue,
                // which gives a large negative span and passes.
                TimeSpan mostRecentFileTimeToCurrentTimeDiff = mostRecentFileWriteTime - DateTime.Now;

                Debug.WriteLine("Timespan between DateTime.Now and most recent file: " + mostRecentFileTimeToCurrentTimeDiff.TotalHours.ToString(CultureInfo.InvariantCulture) + " hours");

                // 24h tolerance
                if (mostRecentFileTimeToCurrentTimeDiff.TotalHours < 24)
                {
                    _verifiedSystemDateAndTimeThisSession = true;
                    _verificationResult = true;
                    return _verificationResult;
                }

                _verifiedSystemDateAndTimeThisSession = true;
                _verificationResult = false;
                return _verificationResult;
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Catching Verify_SystemDateAndTime!" + ex);
                _verifiedSystemDateAndTimeThisSession = true;
                _verificationResult = false;
                return false;
            }
        }

    }

}
