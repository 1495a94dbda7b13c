using Newtonsoft.Json;
using RestApi.TableDefinition;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Mail;
using System.Reflection;
using System.Text;

namespace RestApi
{
    /// <summary>
    /// Talks to the web service over one shared HttpClient; every typed call maps the type to a
    /// relative path through the table built in the constructor.
    /// </summary>
    class RestDataProvider
    {
        #region global vars and const

        protected HttpClient client;

        /// <summary>
        /// Property. Read-Only. Get some Information about the Server we try to access (This property needs to be public)
        /// </summary>
        public static RestDataProvider Client
        {
            get
            {
                return defaultClient;
            }
        }

        #endregion

        #region variables (Fields and properties)

        internal Dictionary<System.Type, string> Paths
        {
            get => paths;
        }

        #endregion

        #region member variables

        private Dictionary<Type, string> paths = new Dictionary<Type, string>();
        private JsonSerializerSettings jsonSerializationSettings = new JsonSerializerSettings();

        #endregion

        #region private statics

        /// <summary>
        /// Built once when the class is first used, so the TLS setting, base address and path table
        /// are set up before any call goes out.
        /// </summary>
        private static RestDataProvider defaultClient = new RestDataProvider();

        #endregion

        #region constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        protected RestDataProvider()
        {
            // This replaces the process-wide protocol setting, so it affects every other web
            // connection the application opens after this point.
            System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            // The service's address is the RestApiBaseAddress setting of the program's config
            // file; without it the vendor's address is used.
            client = new HttpClient()
            {
                BaseAddress = new System.Uri(ConfigurationManager.AppSettings["RestApiBaseAddress"] ?? "https://api.mivalia.example/enableApi/")
            };
            // Null members are left out of the JSON sent by Post and Update, so those fields are
            // not sent at all rather than sent as null.
            jsonSerializationSettings.NullValueHandling = NullValueHandling.Ignore;

            // Accepting both JSON and binary lets the same client read database records and
            // download files.
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/octet-stream"));

            //build paths
            //access_control
            paths.Add(typeof(AccessControl), "database/ET_Licenses/Access_Control");
            //BCM
            paths.Add(typeof(Bcm), "database/Emerge/BCM");
            //BCM_LifeCycleData
            paths.Add(typeof(BcmLifeCycleData), "database/ET_Snapshots/BCM_LifeCycleData");
            //BCM_Service
            paths.Add(typeof(BcmService), "database/ET_Snapshots/BCM_Service");
            //BMS
            paths.Add(typeof(Bms), "database/Emerge/BMS");
            //BMS_LifeCycleData
            paths.Add(typeof(BmsLifeCycleData), "database/ET_Snapshots/BMS_LifeCycleData");
            //BMS_Service
            paths.Add(typeof(BmsService), "database/ET_Snapshots/BMS_Service");
            //BuildIndex
            paths.Add(typeof(BuildIndex), "database/Emerge/BuildIndex");
            //License_Request
            paths.Add(typeof(LicenseRequest), "database/ET_Licenses/License_Request");
            //PE
            paths.Add(typeof(PE), "database/Emerge/PE");
            //PE_LifeCycleData
            paths.Add(typeof(PELifeCycleData), "database/ET_Snapshots/PE_LifeCycleData");
            //PE_Service
            paths.Add(typeof(PEService), "database/ET_Snapshots/PE_Service");
            //ReleaseNotesEnableTool
            paths.Add(typeof(ReleaseNotesEnableTool), "database/ET_Licenses/ReleaseNotesEnableTool");
            //ReleasedToolVersions
            paths.Add(typeof(ReleasedToolVersions), "database/ET_Licenses/ReleasedToolVersions");
            //ReleaseNotesSoftware
            paths.Add(typeof(ReleaseNotesSoftware), "database/ET_Licenses/ReleaseNotesSoftware");
            //Session_Setup
            paths.Add(typeof(SessionSetup), "database/ET_Licenses/Session_Setup");
            //ToolErrorReporting
            paths.Add(typeof(EnableToolErrorReporting), "database/ET_Snapshots/EnableTool_ErrorReporting");
            //SDK_BUILDS
            paths.Add(typeof(SDKBuilds), "database/Emerge/SDK_BUILDS");
            //SDK_Licensing
            paths.Add(typeof(SDKLicensing), "database/ET_Licenses/SDK_Licensing");
            //SDK_ErrorReporting
            paths.Add(typeof(SDKErrorReporting), "database/ET_Snapshots/SDK_ErrorReporting");
            //ReleaseNotesSdk
            paths.Add(typeof(ReleaseNotesSdk), "database/ET_Licenses/ReleaseNotesSdk");
            //USERS
            paths.Add(typeof(Users), "database/Emerge/USERS");

            //file-access
            //SoftwareReleases
            paths.Add(typeof(FileSoftwareReleases), "public/SoftwareReleases");
            //EnableToolReleases
            paths.Add(typeof(FileEnableToolReleases), "public/EnableToolReleases");
            //EnableTool_ErrorReport_Logs
            paths.Add(typeof(FileEnableToolErrorReportLogs), "public/Uploads/EnableTool_ErrorReport_Logs");
            //BuildFolder
            paths.Add(typeof(FileSdkBuildFolder), "public/BuildFolder");
            //SDK_ErrorReport_Logs
            paths.Add(typeof(FileSdkErrorReportLogs), "public/Uploads/SDK_ErrorReport_Logs");
            //SDK_Releases
            paths.Add(typeof(FileSdkReleases), "public/SDK_Releases");
            //Uploads
            paths.Add(typeof(FileUploads), "public/Uploads");

            //toolTrigger
            paths.Add(typeof(ForceCacheUpdate), "public/forceCacheUpdate");
            paths.Add(typeof(ForceFileUpdate), "public/forceFileUpdate");

            //ecuLicensing
            paths.Add(typeof(EcuLicenseInfo), "eculicensing");
            // Two types share one path here, and the template path sits beneath it; the key is the
            // type, so only types must be unique, not paths.
            paths.Add(typeof(EcuLicenseRequest), "eculicensing");
            paths.Add(typeof(EcuLicenseTemplate), "eculicensing/template");
        }

        #endregion

        #region functions

        /// <summary>
        /// Any earlier Authorization header is removed first, because adding a second one would
        /// send both with every following request.
        /// </summary>
        public void SetAuthorization(string AuthorizationString)
        {
            if (client.DefaultRequestHeaders.Contains("Authorization"))
            {
                client.DefaultRequestHeaders.Remove("Authorization");
            }
            client.DefaultRequestHeaders.Add("Authorization", AuthorizationString);
        }

        /// <summary>
        /// send Post-Request to server - to insert a new Entry into Database
        /// </summary>
        /// <param name="value">Value to save / insert into Database. Needs to be derived from either <see cref="ClassDef"/></param>
        /// <returns> true = success, false = failure</returns>
        public bool Post<T>(T value) where T : ClassDef
        {
            // A type not in the table leaves the path null, and escaping a null path throws before
            // any request is sent.
            paths.TryGetValue(typeof(T), out string absolutePath);
            string escapedAbsolutePath = Uri.EscapeUriString(absolutePath);
            HttpContent content = new StringContent(JsonConvert.SerializeObject(value, jsonSerializationSettings));
            // StringContent sets a text/plain content type with a charset, so it is removed and
            // replaced so the server reads the body as JSON.
            content.Headers.Remove("Content-Type");
            content.Headers.Add("Content-Type", "application/json");
            // Reading Result blocks the calling thread until the response arrives; on a UI thread
            // the form stops responding during the call.
            HttpResponseMessage response = client.PostAsync(escapedAbsolutePath, content).Result;

            // Only 200 counts as success; any other status, including other 2xx codes, gives false
            // and no exception.
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// send Put-Request to server - to update an Database Entry
        /// </summary>
        /// <param name="keyName">name of key by which the Database entry can be found</param>
        /// <param name="keyValue">value of key by which the Datbase entry can be found</param>
        /// <param name="value">Value to insert into database.</param>
        /// <returns>true = success, false = failure</returns>
        public bool Update<T>(string keyName, string keyValue, T value) where T : ClassDef
        {
            paths.TryGetValue(typeof(T), out string absolutePath);

            //check if keyName and keyValue are set
            if (keyName == null || keyName.Equals("") || keyValue == null || keyValue.Equals(""))
                throw new ArgumentException("keyName or keyValue must be set!");

            //build Path
            StringBuilder sbPath = new StringBuilder(Uri.EscapeUriString(absolutePath));
            // Key name and value are encoded as query values, so '&', '=', '#' or '?' in them
            // stay part of the value.
            sbPath.AppendFormat("?keyName={0}&keyValue={1}", Uri.EscapeDataString(keyName), Uri.EscapeDataString(keyValue));
            string escapedAbsolutePath = sbPath.ToString();

            //create content
            HttpContent content = new StringContent(JsonConvert.SerializeObject(value, jsonSerializationSettings));
            // Sent as JSON, as Post does.
            content.Headers.Remove("Content-Type");
            content.Headers.Add("Content-Type", "application/json");

            //send Http-Request
            HttpResponseMessage response = client.PutAsync(escapedAbsolutePath, content).Result;

            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// send Put-Request to server - to update an Database Entry
        /// </summary>
        /// <param name="value">Value to insert into database. Has to inherit from ClassDef. Will not only match the primary key, since REST cannot handle several items</param>
        /// <returns>true = success, false = failure</returns>
        public bool Update<T>(T value) where T : ClassDef
        {
            //get nameOfPrimaryKey and valueOfPrimaryKey
            string nameOfPrimaryKey = value.GetNameOfPrimaryProperty();
            // Both key parts must be non-empty; otherwise false is returned without sending,
            // whereas the keyed overload throws on empty keys.
            string valueOfPrimaryKey = value.GetValueOfPrimaryProperty();
            if (nameOfPrimaryKey != null && nameOfPrimaryKey != "" && valueOfPrimaryKey != null && valueOfPrimaryKey != "")
            {
                return Update(nameOfPrimaryKey, valueOfPrimaryKey, value);
            }
            return false;
        }

        /// <summary>
        /// send Get-Request to retrieve Database entry matching a Key-Value-Pair
        /// </summary>
        /// <param name="keyName">name of key.</param>
        /// <param name="keyValue">value of key with '%' appended for wildcard search</param>
        /// <returns>an Object that is marked with Attribute: <see cref="DBTable"/> and all Members of the object are marked with Attribute: <see cref="DBColumn"/></returns>
        [Obsolete("Will be removed in upcoming versions of REST API. Please use normal GET requests. Only stays in the code as long as we depend on DongleID")]
        public T GetLike<T>(string keyName, string keyValue) where T : ClassDef, new()
        {
            T retVal = default(T);
            paths.TryGetValue(typeof(T), out string absolutePath);

            //check if keyName and keyValue are set
            if (keyName == null || keyName.Equals("") || keyValue == null || keyValue.Equals(""))
                return default(T);

            //build Path
            StringBuilder sbPath = new StringBuilder(Uri.EscapeUriString(absolutePath));
            // The trailing '%' makes the server match any value that starts with keyValue. It is
            // sent encoded as "%25", so the server gets a literal percent.
            sbPath.AppendFormat("?keyName={0}&keyValue={1}%25", Uri.EscapeDataString(keyName), Uri.EscapeDataString(keyValue));
            string escapedAbsolutePath = sbPath.ToString();

            //send Http-Request
            HttpResponseMessage response = client.GetAsync(escapedAbsolutePath).Result;
            // The response body is read once here for the debug print and read again below to
            // deserialize it.
            System.Diagnostics.Debug.Print(response.Content.ReadAsStringAsync().Result);
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
                retVal = JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().Result);
            else
                throw new Exception("REST API invalid response: " + response.StatusCode.ToString());
            //check for null
            if (retVal == null)
                retVal = new T();

            return retVal;
        }

        /// <summary>
        /// Filters templates by ECU type, which is required, plus every other non-empty property,
        /// sent under its JSON name as a query parameter.
        /// </summary>
        public List<EcuLicenseTemplate> GetEcuLicensingTemplates(EcuLicenseTemplate filterParams)
        {
            paths.TryGetValue(typeof(EcuLicenseTemplate), out string absolutePath);
            List<EcuLicenseTemplate> retVal = new List<EcuLicenseTemplate>();

            StringBuilder sbPath = new StringBuilder(Uri.EscapeUriString(absolutePath));
            if (filterParams.EcuType == null || filterParams.EcuType.Equals(""))
                throw new ArgumentException("EcuType must be specified!");
            sbPath.AppendFormat("?ecuType={0}", Uri.EscapeDataString(filterParams.EcuType));

            //go through all attributes of "filter-class"
            Type genericType = typeof(EcuLicenseTemplate);
            PropertyInfo[] propertyInfos = genericType.GetProperties();
            foreach (PropertyInfo item in propertyInfos)
            {
                //get Json-Property
                JsonPropertyAttribute jsonPropAttr = (JsonPropertyAttribute)Attribute.GetCustomAttribute(item, typeof(JsonPropertyAttribute));
                // Every public property of the template type must carry a JsonProperty attribute;
                // one without it gives a null here and throws.
                string jsonPropertyName = jsonPropAttr.PropertyName;

                // EcuType was already placed first as "?ecuType=", so it is skipped to avoid
                // sending it twice.
                if (item.Name.Equals("EcuType"))
                    continue;

                // Only null and empty strings are left out; a value type such as a number or bool
                // is never null, so it is always added with its current value.
                if (item.GetValue(filterParams) != null)
                    if (!item.GetValue(filterParams).Equals(""))
                        sbPath.AppendFormat("&{0}={1}", jsonPropertyName, Uri.EscapeDataString(item.GetValue(filterParams).ToString()));
            }

            string escapedAbsolutePath = sbPath.ToString();

            //send Http-Request
            HttpResponseMessage response = client.GetAsync(escapedAbsolutePath).Result;
            System.Diagnostics.Debug.Print(response.Content.ReadAsStringAsync().Result);
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
                retVal = JsonConvert.DeserializeObject<List<EcuLicenseTemplate>>(response.Content.ReadAsStringAsync().Result);
                
            else
                throw new Exception("REST API invalid response: " + response.StatusCode.ToString());
            //check for null
            if (retVal == null)
                retVal = new List<EcuLicenseTemplate>();

            return retVal;
        }

        /// <summary>
        /// send Get-Request to retrieve Database entry matching a Key-Value-Pair
        /// </summary>
        /// <param name="keyName">name of key.</param>
        /// <param name="keyValue">value of key.</param>
        /// <returns>an Object that is marked with Attribute: <see cref="DBTable"/> and all Members of the object are marked with Attribute: <see cref="DBColumn"/></returns>
        public T Get<T>(string keyName, string keyValue) where T : ClassDef, new()
        {
            // Empty keys give null, not an empty object; but a 200 with a "null" body gives a new
            // T, so callers must handle both.
            T retVal = default(T);
            paths.TryGetValue(typeof(T), out string absolutePath);

            //check if keyName and keyValue are set
            if (keyName == null || keyName.Equals("") || keyValue == null || keyValue.Equals(""))
                return default(T);

            //build Path
            StringBuilder sbPath = new StringBuilder(Uri.EscapeUriString(absolutePath));
            sbPath.AppendFormat("?keyName={0}&keyValue={1}", Uri.EscapeDataString(keyName), Uri.EscapeDataString(keyValue));
            string escapedAbsolutePath = sbPath.ToString();

            //send Http-Request
            HttpResponseMessage response = client.GetAsync(escapedAbsolutePath).Result;

            // Any status other than 200, including 404 for a missing record, throws instead of
            // returning null.
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
                retVal = JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().Result);
            else
                throw new Exception("REST API invalid response: " + response.StatusCode.ToString());
            //check for null
            if (retVal == null)
                retVal = new T();

            return retVal;
        }

        /// <summary>
        /// get the requested database entry
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="keyValue">
        /// The value of the Key. (PrimaryKey has to be set in the database for this function to work)</param>
        /// <returns>Database entry mapped to a new T object</returns>
        public T GetFromDatabase<T>(string keyValue) where T : ClassDef, new()
        {
            // get keyName from class
            T tempObj = new T();
            // The key name comes from a new, empty T, so this works only if the primary property's
            // name can be found without any field being set.
            string keyName = tempObj.GetNameOfPrimaryProperty();
            // use original get function
            return Get<T>(keyName, keyValue);
        }

        /// <summary>
        /// Get direct path to objects on the REST-API server
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public T Get<T>(string key) where T : ClassDef, new()
        {
            T retVal = default(T);
            paths.TryGetValue(typeof(T), out string absolutePath);

            //check if keyName and keyValue are set
            if (key == null || key.Equals(""))
                return default(T);

            StringBuilder sbPath = new StringBuilder(Uri.EscapeUriString(absolutePath));
            // The key is added as one encoded path segment, for example ".../Access_Control/abc",
            // not as a query.
            sbPath.AppendFormat("/{0}", Uri.EscapeDataString(key));
            string escapedAbsolutePath = sbPath.ToString();

            //send Http-Request
            HttpResponseMessage response = client.GetAsync(escapedAbsolutePath).Result;

            if (response.StatusCode == System.Net.HttpStatusCode.OK)
                retVal = JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().Result, jsonSerializationSettings);
            else
                throw new Exception("REST API invalid response: " + response.StatusCode.ToString());
            //check for null
            if (retVal == null)
                retVal = new T();

            return retVal;
        }


        public bool SendMail(MailMessage msg)
        {
            string relativePath = "mail/send";
            string escapedAbsolutePath = Uri.EscapeUriString(relativePath);
            // The whole mail message object is serialized with Newtonsoft's default settings,
            // unlike the other calls, so null members are sent too.
            string mailContentJson = JsonConvert.SerializeObject(msg);
            HttpContent content = new StringContent(mailContentJson);

            //send Http-Request
            HttpResponseMessage response = client.PostAsync(escapedAbsolutePath, content).Result;

            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// send Get-Request to retrieve Database entry without a Key-Value-Pair
        /// </summary>
        /// <typeparam name="T"> the type to which the datatable of the <see cref="DataTable"/> shall be converted. It will
        /// only get converted if it is marked with the Attribute: <see cref="DBTable"/> and all columns of the <see cref="DataTable"/>
        /// are <see cref="DBColumn"/> of <see cref="T"/></typeparam>
        /// <returns>A list of <see cref="T"/> objects</returns>
        public List<T> Get<T>() where T : ClassDef
        {
            List<T> retVal;
            paths.TryGetValue(typeof(T), out string absolutePath);

            //build Path
            string escapedAbsolutePath = Uri.EscapeUriString(absolutePath);

            //send Http-Request
            HttpResponseMessage response = client.GetAsync(escapedAbsolutePath).Result;

            // The server must return a JSON array; a "null" body turns into an empty list, and any
            // status other than 200 throws.
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
                retVal = JsonConvert.DeserializeObject<List<T>>(response.Content.ReadAsStringAsync().Result);
            else
                throw new Exception("REST API invalid response: " + response.StatusCode.ToString());
            //check for null
            if (retVal == null)
                retVal = new List<T>();

            return retVal;
        }

        public T GetContentList<T>(string additionalPath) where T : DirectoryInfoDef, new()
        {
            T retVal = default(T);
            paths.TryGetValue(typeof(T), out string absolutePath);

            // A null or empty extra path lists the root folder for the type; otherwise it is
            // joined with a single '/'.
            if (additionalPath != null && !additionalPath.Equals(""))
                absolutePath = absolutePath + "/" + additionalPath;

            string escapedAbsolutePath = Uri.EscapeUriString(absolutePath);

            //send Http-Request
            HttpResponseMessage response = client.GetAsync(escapedAbsolutePath).Result;

            if (response.StatusCode == System.Net.HttpStatusCode.OK)
                retVal = JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().Result, jsonSerializationSettings);
            else
                throw new Exception("REST API invalid response: " + response.StatusCode.ToString());
            //check for null
            if (retVal == null)
                retVal = new T();

            return retVal;
        }

        public void DownloadFile(string remotePath, string localPath, bool overwrite = true)
        {
            string escapedAbsolutePath = Uri.EscapeUriString(remotePath);

            //send Http-Request
            HttpResponseMessage response = client.GetAsync(escapedAbsolutePath).Result;

            if (response.StatusCode != System.Net.HttpStatusCode.OK)
                throw new Exception("REST API invalid response: " + response.StatusCode.ToString());

            //write file on local disk
            using (Stream remoteStream = response.Content.ReadAsStreamAsync().Result)
            {
                // The single '&' still evaluates both sides; the result is the same as '&&' here,
                // since File.Exists has no side effects.
                if (File.Exists(localPath) & overwrite)
                {
                    // The old file is deleted first because OpenWrite does not truncate; writing a
                    // shorter download over it would leave old bytes at the end.
                    File.Delete(localPath);
                }
                else if (File.Exists(localPath) && !overwrite)
                    throw new UnauthorizedAccessException("File already exists and overwrite is set to false");

                // If the folder does not exist, OpenWrite throws after the old file may already
                // have been deleted.
                FileInfo fileInfo = new FileInfo(localPath);
                using (FileStream localStream = fileInfo.OpenWrite())
                {
                    remoteStream.CopyTo(localStream);
                }
            }
        }

        public void UploadFile(string remotePath, string localPath)
        {
            string escapedAbsolutePath = Uri.EscapeUriString(remotePath);
            HttpResponseMessage response;
            FileInfo fileInfo = new FileInfo(localPath);

            //send Http-Request
            using (FileStream fileStream = fileInfo.OpenRead())
            {
                HttpContent content = new StreamContent(fileStream);
                // The length is set from the file so the body is sent with a fixed Content-Length,
                // not chunked.
                content.Headers.ContentLength = fileInfo.Length;
                content.Headers.ContentType = MediaTypeHeaderValue.Parse("application/octet-stream");
                // The response is awaited inside the using block because the stream must stay open
                // until the whole body has been sent.
                response = client.PostAsync(escapedAbsolutePath, content).Result;
            }

            if (response.StatusCode != System.Net.HttpStatusCode.OK)
                throw new Exception("REST API invalid response: " + response.StatusCode.ToString());

        }

        /// <summary>
        /// send a Get-Request to retrieve the server to execute a action
        /// </summary>
        /// <returns></returns>
        public bool Trigger<T>() where T : TriggerDef
        {
            // A GET to the trigger path asks the server to run the action; only 200 counts as
            // done, and failures give false, not an exception.
            paths.TryGetValue(typeof(T), out string absolutePath);

            //build Path
            string escapedAbsolutePath = Uri.EscapeUriString(absolutePath);

            //send Http-Request
            HttpResponseMessage response = client.GetAsync(escapedAbsolutePath).Result;

            if (response.StatusCode == System.Net.HttpStatusCode.OK)
                return true;
            else
                return false;
        }

        /// <summary>
        /// send a Post-Request to retrieve the server to execute a action
        /// </summary>
        /// <returns></returns>
        public bool TriggerPost<T>(string cachePath) where T : ForceFileUpdate
        {
            paths.TryGetValue(typeof(T), out string absolutePath);

            //build Path
            string escapedAbsolutePath = Uri.EscapeUriString(absolutePath);

            // The cache path is sent as the raw text/plain body, not as JSON.
            HttpContent content = new StringContent(cachePath);
            content.Headers.Remove("Content-Type");
            content.Headers.Add("Content-Type", "text/plain");

            //send Http-Request
            HttpResponseMessage response = client.PostAsync(escapedAbsolutePath, content).Result;

            if (response.StatusCode == System.Net.HttpStatusCode.OK)
                return true;
            else
                return false;
        }

        /// <summary>
        /// send Delete-Request to server - to delete an license request
        /// </summary>
        /// <param name="licenseRequest">LicenseRequest to delete on the server</param>
        /// <returns> true = success, false = failure</returns>
        public bool Delete(LicenseRequest licenseRequest)
        {
            paths.TryGetValue(typeof(LicenseRequest), out string absolutePath);
            string escapedAbsolutePath = Uri.EscapeUriString(absolutePath);
            //add requestId to URI
            escapedAbsolutePath += "/";
            // The sequential number is added after escaping, so it goes into the URI as it is.
            escapedAbsolutePath += licenseRequest.SequentialNumber;

            HttpResponseMessage response = client.DeleteAsync(escapedAbsolutePath).Result;

            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion
    }
}
