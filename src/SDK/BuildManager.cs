using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.ComponentModel;

namespace SDK
{
	/// <summary>
	/// Single shared build pipeline that runs one firmware build at a time on a BackgroundWorker.
	/// The pre-build, build, post-build and rollout phases run in order. Exceptions thrown inside
	/// DoWork are not caught here, so they end the worker and reach RunWorkerCompleted through its
	/// Error property.
	/// </summary>
	class BuildManager
	{
		/// <summary>
		/// Settings of the build currently running. It is set at the start of DoWork and read by
		/// helpers that take no settings argument, and by RunWorkerCompleted for cleanup.
		/// </summary>
		private Settings MyProject;

		/// <summary>
		/// Created eagerly, so the worker and its event handlers exist before the first access to
		/// Manager.
		/// </summary>
		private static BuildManager buildManager = new BuildManager();
		internal static BuildManager Manager
		{
			get
			{
				return buildManager;
			}
		}

		internal BackgroundWorker BuildProcessWorker;

		/// <summary>
		/// Protected, so outside code goes through Manager instead of creating a second worker.
		/// </summary>
		protected BuildManager()
		{
			BuildProcessWorker = new BackgroundWorker();
			BuildProcessWorker.WorkerReportsProgress = true;
			BuildProcessWorker.WorkerSupportsCancellation = true;

			BuildProcessWorker.DoWork += BuildProcessWorker_DoWork;
			BuildProcessWorker.RunWorkerCompleted += BuildProcessWorker_RunWorkerCompleted;
			BuildProcessWorker.ProgressChanged += BuildProcessWorker_ProgressChanged;
		}

		internal bool IsBuildProcessBusy
		{
			get
			{
				return BuildProcessWorker.IsBusy;
			}
		}

		/// <summary>
		/// A second start while a build is running is silently ignored rather than queued.
		/// </summary>
		internal void StartBuildProcess(Settings projectSettings)
		{
			if (BuildProcessWorker.IsBusy != true)
			{
				BuildProcessWorker.RunWorkerAsync(projectSettings);
			}
		}

		/// <summary>
		/// Only requests cancellation. The phases poll CancellationPending at their checkpoints, so
		/// a running toolchain step or upload finishes first.
		/// </summary>
		internal void CancelBuildProcess()
		{
			if (BuildProcessWorker.WorkerSupportsCancellation)
			{
				BuildProcessWorker.CancelAsync();
			}
		}

		/// <summary>
		/// Marks the run as cancelled so RunWorkerCompleted sees Cancelled instead of a normal
		/// result. Returns true when the caller should stop.
		/// </summary>
		private bool CheckAndHandleWorkerCancellation(BackgroundWorker worker, DoWorkEventArgs e)
		{
			if (worker.CancellationPending)
			{
				e.Cancel = true;
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// The phase progress windows are 0–20, 20–50, 50–90 and 90–100 percent. Each phase returns
		/// early on cancellation, and the check after it turns that early return into a cancelled
		/// run, so the next phase does not start.
		/// </summary>
		private void BuildProcessWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			BackgroundWorker worker = sender as BackgroundWorker;
			Settings ProjectSettings = e.Argument as Settings;
			MyProject = ProjectSettings;

			worker.ReportProgress(0, "Check online connection...");
			if (IsUserOnline() == false)
			{
				throw new SdkException(SdkException.ErrorTypes.No_Online_Connection);
			}
			// Starts from an empty build folder so files left by an earlier run are not merged
			// into this one.
			ClearFolder(MyProject.SdkBuildFolderPath);

			// pre build process
			PreBuildProcess(MyProject, worker, 20, 0);
			if (CheckAndHandleWorkerCancellation(worker, e))
				return;
			// build process
			BuildProcess(MyProject, worker, 30, 20);
			if (CheckAndHandleWorkerCancellation(worker, e))
				return;
			// post build process
			PostBuildProcess(MyProject, worker, 40, 50);
			if (CheckAndHandleWorkerCancellation(worker, e))
				return;
			// rollout firmware to customer
			// Check online connection
			worker.ReportProgress(0, "Check online connection...");
			if (IsUserOnline() == false)
			{
				throw new SdkException(SdkException.ErrorTypes.No_Online_Connection);
			}
			RollOutFirmwareToCustomer(MyProject, worker, 10, 90);
			if (CheckAndHandleWorkerCancellation(worker, e))
				return;

			// The result is the local release folder, which is the release path plus a subfolder
			// named after the new software version.
			e.Result = Path.Combine(MyProject.FirmwareReleaseFolderPath, MyProject.SoftwareReleaseVersion);
		}

		private void BuildProcessWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			string StatusString = e.UserState as string;
			Logging.WriteToLog(Logging.LoggingMsg.Standard, "Build Proggress: " + e.ProgressPercentage.ToString() + "%  Status: " + StatusString);
		}

		/// <summary>
		/// Runs after success, failure and cancellation alike, so the build folder is emptied in
		/// every case. It relies on MyProject having been set by DoWork.
		/// </summary>
		private void BuildProcessWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			ClearFolder(MyProject.SdkBuildFolderPath);
		}

		/// <summary>
		/// Probes the server by reading a session record for a fixed id. Any exception, a null
		/// result or an empty UniqueUserId counts as offline. A call that does not throw but
		/// returns no matching record also counts as offline.
		/// </summary>
		private bool IsUserOnline()
		{
			try
			{
				// try to load session setup with non existing UniqueUserId
				RestApi.TableDefinition.SessionSetup result = RestApi.RestDataProvider.Client.Get<RestApi.TableDefinition.SessionSetup>("uniqueUserId", "11111");

				// Check result
				if ((result == null) || (result.UniqueUserId == null) || (result.UniqueUserId == ""))
					return false;

				// Online connection available
				return true;

			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Builds the next software version as a 3-digit hardware code, then the 3-digit licence
		/// prefix, then a 3-digit running number. Returns null if the licence checks fail. The
		/// first build of a prefix gets running number 001.
		/// </summary>
		private string GetNewSoftwareReleaseVersion()
		{
			RestApi.TableDefinition.SDKLicensing SdkLicenseResult;

			// Check if user with sdk version is registered
			UserDataManagement.UserData.LicenseResponse licResponse;
			if (!UserDataManagement.UserData.Data.CheckLicensedSession(out licResponse))
			{
				return null;
			}
			// Check if Software release are allowed
			else if (!UserDataManagement.UserData.Data.GetSdkLicenseEntry(out SdkLicenseResult))
			{
				return null;
			}

			// try to get version prefix
			string searchPrefix = SdkLicenseResult.BuildVersionPrefix;

			// cut main version if included
			if (searchPrefix.Length == 6)
			{
				searchPrefix = searchPrefix.Remove(0, 3);
			}

			// convert to hw type number
			string hwTypeString = "";
			switch (MyProject.frameworkSettings.HardwareType)
			{
				case (int)ECUHardwareType.ECUx64_E:
					hwTypeString = "100";
					break;
				case (int)ECUHardwareType.ECUx64_E_II:
					hwTypeString = "200";
					break;
				case (int)ECUHardwareType.ECUx64_AG:
					hwTypeString = "300";
					break;
				default:
					throw new SdkException(SdkException.ErrorTypes.SettingsError_SetupNotValid, "Unknown framework hardware type: " + MyProject.frameworkSettings.HardwareType);
			}

			// add hwtype number 
			searchPrefix = hwTypeString + searchPrefix;

			// get all firmware builds
			List<RestApi.TableDefinition.SDKBuilds> allFirmwareBuilds;
			allFirmwareBuilds = RestApi.RestDataProvider.Client.Get<RestApi.TableDefinition.SDKBuilds>();

			// check if there is some entries
			if (allFirmwareBuilds.Count == 0)
			{
				return searchPrefix + "001";
			}

			// search for firmware version fits to the search prefix
			List<RestApi.TableDefinition.SDKBuilds> filteredSearchList;
			// Matches existing builds by text prefix, so only versions of this hardware type and
			// licence prefix count toward the running number.
			filteredSearchList = allFirmwareBuilds.FindAll(x => x.BuildFirmwareVersion.StartsWith(searchPrefix));

			// check if there is firmware version found which fits to the search prefix
			if (filteredSearchList.Count == 0)
			{
				// return first version number starting with search preifx
				return searchPrefix + "001";
			}

			// get max version number
			List<int> versionOfAllBuilds = new List<int>();
			foreach (RestApi.TableDefinition.SDKBuilds build in filteredSearchList)
			{
				// Versions are compared as integers, so every matching BuildFirmwareVersion must
				// be purely numeric and fit in an int. Otherwise Convert throws.
				versionOfAllBuilds.Add(Convert.ToInt32(build.BuildFirmwareVersion));
			}

			// Stop at maximum build number of 999
			if (versionOfAllBuilds.Max().ToString().EndsWith("999"))
			{
				Logging.WriteToLog(Logging.LoggingMsg.Error, "No new release version number available, all numbers of the prefix have already been used.");
				throw new SdkException(SdkException.ErrorTypes.PreBuildError_ReleaseVersionError);
			}

			// return max build number + 1
			int maxVersion = versionOfAllBuilds.Max() + 1;
			return maxVersion.ToString();
		}

		/// <summary>
		/// Builds the parameter version as today's date (yyyyMMdd) plus a 2-digit count of today's
		/// builds for the same software release prefix. Two such builds earlier today give the date
		/// followed by "03".
		/// </summary>
		private string GetNewParameterVersionString(string softwareReleaseVersion)
		{
			// get all firmware versions
			List<RestApi.TableDefinition.SDKBuilds> allFirmwareBuilds;
			allFirmwareBuilds = RestApi.RestDataProvider.Client.Get<RestApi.TableDefinition.SDKBuilds>();

			// select all service builds by parameter version prefix
			string ReleasePrefix = softwareReleaseVersion.Substring(0, 6);
			// This format must match the start of BuildDateTime as written by
			// WriteBuildInfoToDatabase ("yyyy-MM-dd HH-mm-ss").
			string DateSearchPrefix = DateTime.Now.ToString("yyyy-MM-dd");

			// search in all firmware version files
			List<RestApi.TableDefinition.SDKBuilds> buildsWithPrefix;
			buildsWithPrefix = allFirmwareBuilds.FindAll(item => (item.BuildFirmwareVersion.StartsWith(ReleasePrefix) && item.BuildDateTime.StartsWith(DateSearchPrefix)));

			// check if there were already 99 parameter build today
			if (buildsWithPrefix.Count == 99)
			{
				Logging.WriteToLog(Logging.LoggingMsg.Error, "No new parameter version number available, all numbers of today prefix " + DateTime.Now.ToString("yyyyMMdd") + " have already been used.");
				throw new SdkException(SdkException.ErrorTypes.PreBuildError_ParameterVersionError);
			}

			return DateTime.Now.ToString("yyyyMMdd") + (buildsWithPrefix.Count + 1).ToString("D2");
		}

		/// <summary>
		/// Rewrites the version source file in place with the new software and parameter versions.
		/// The revision variable is reset to "0". Only a ".c" file is accepted.
		/// </summary>
		private void CreateVersionInfoFile(Settings projectSettings)
		{
			if (File.Exists(projectSettings.VersionSourceFilePathInput) == false)
			{
				throw new SdkException(SdkException.ErrorTypes.PreBuildError_FirmwareVersionFileNotFoundError);
			}

			string versionContainingFileExtension = Path.GetExtension(projectSettings.VersionSourceFilePathInput);
			if (versionContainingFileExtension == ".c")
			{
				// create local copy of the containing file
				List<string> listOfLines = File.ReadAllLines(projectSettings.VersionSourceFilePathInput).ToList();
				// output lines by replaced ones
				List<string> outputLines = new List<string>();

				foreach (string line in listOfLines)
				{
					string outputLine = "";

					// check if vesionContainingVariable is in line
					if (line.Contains(projectSettings.frameworkSettings.VersionContainingVariableName))
					{
						outputLine = ReplaceVariableValueInLine(line, projectSettings.SoftwareReleaseVersion);
					}
					else if (line.Contains(projectSettings.frameworkSettings.RevisionContainingVariableName))
					{
						outputLine = ReplaceVariableValueInLine(line, "0");
					}
					else if (line.Contains(projectSettings.frameworkSettings.CalDataContainingVariableName))
					{
						outputLine = ReplaceVariableValueInLine(line, projectSettings.ParameterReleaseVersion);
					}
					else if (line.Contains(projectSettings.frameworkSettings.NV1DataContainingVariableName))
					{
						outputLine = ReplaceVariableValueInLine(line, projectSettings.ParameterReleaseVersion);
					}
					else if (line.Contains(projectSettings.frameworkSettings.NV2DataContainingVariableName))
					{
						outputLine = ReplaceVariableValueInLine(line, projectSettings.ParameterReleaseVersion);
					}
					else
					{
						outputLine = line;
					}
					// add the output line
					outputLines.Add(outputLine);
				}
				// The file is overwritten in the input folder, which holds a decrypted copy. The
				// origin file is left unchanged.
				File.WriteAllLines(projectSettings.VersionSourceFilePathInput, outputLines);
			}
			else
			{
				throw new SdkException(SdkException.ErrorTypes.PreBuildError_FirmwareVersionFileFormatError);
			}
		}

		/// <summary>
		/// Keeps everything up to and including the first '=' and then writes newValue and ";".
		/// Anything after the old value, such as a trailing comment, is dropped. For example, "x =
		/// 5; // v" with "7" becomes "x =7;".
		/// </summary>
		private string ReplaceVariableValueInLine(string line, string newValue)
		{
			// return line unchanged if no value is assigned here
			if (line.ToList().Contains('=') == false)
				return line;

			int index = line.IndexOf('=');
			string nextLine = line.Substring(0, index + 1);
			nextLine += newValue + ";";
			return nextLine;
		}

		/// <summary>
		/// Builds the input module folders. Modules the user did not select get their decrypted
		/// default files. Selected modules get the customer's files, which must include every code
		/// file and the variables file.
		/// </summary>
		private void CopyCustomerSettingFiles(Settings ProjectSettings)
		{
			List<SdkModule> availableModules = ProjectSettings.frameworkSettings.sdkModules.ToList();
			List<SdkModule> userSelectedModules = ProjectSettings.GetUserSelectedModules();

			foreach (SdkModule module in availableModules)
			{
				// if module is not selected by user
				if (userSelectedModules.Contains(module) == false)
				{
					CryptoModule.CryptFunctions.DirectoryCopyDecrypt(ProjectSettings.GetModulePathOrigin(module), ProjectSettings.GetModulePathInput(module), true);
				}
				else
				{
					// get list of all needed files
					List<string> defaultFiles = new List<string>();
					defaultFiles.AddRange(module.CodeFileNames.ToList());
					defaultFiles.Add(module.VariablesFileName);

					// get all available customer files
					List<string> customerFiles = Directory.GetFiles(ProjectSettings.GetModulePathCustomer(module)).ToList();

					// get customer files from selected module
					foreach (string file in defaultFiles)
					{
						// File names are compared case-sensitively by name only, so a file with a
						// differing case counts as missing.
						if (customerFiles.Exists(item => Path.GetFileName(item) == file) == false)
						{
							throw new SdkException(SdkException.ErrorTypes.PreBuildError_ModuleUserDeafultFileNotExist, file);
						}
					}
					// The files are copied without overwrite, so the module input folder must not
					// already hold files of the same name.
					DirectoryCopy(ProjectSettings.GetModulePathCustomer(module), ProjectSettings.GetModulePathInput(module), true);
				}
			}
		}

		/// <summary>
		/// Reports progress within the window from CurrentProgress to CurrentProgress plus
		/// ProgessMax across 7 steps. For example, with a window of 20, the first step reports 0 +
		/// (int)(20 × 1/7) = 2.
		/// </summary>
		private void PreBuildProcess(Settings ProjectSettings, BackgroundWorker ActiveWorker, int ProgessMax, int CurrentProgress)
		{
			double ProcessMax = 7;
			double ProcessValue = 1;

			// cancellation point
			if (ActiveWorker.CancellationPending)
				return;

			ActiveWorker.ReportProgress(CurrentProgress + (int)(ProgessMax * (ProcessValue++ / ProcessMax)), "Check license...");
			UserDataManagement.UserData.LicenseResponse licResponse;
			// check if device is licensed
			if (!UserDataManagement.UserData.Data.CheckLicensedSession(out licResponse))
				throw new SdkException(SdkException.ErrorTypes.LicenseError_NoSdkLicenseFoundBeforeBuild, licResponse.ToString());

			// cancellation point
			if (ActiveWorker.CancellationPending)
				return;

			// Generate new release versions
			ProjectSettings.SoftwareReleaseVersion = GetNewSoftwareReleaseVersion();
			// This must run after the software version is set, because the parameter version takes
			// the first 6 characters of it. MyProject and ProjectSettings refer to the same
			// settings object here.
			ProjectSettings.ParameterReleaseVersion = GetNewParameterVersionString(MyProject.SoftwareReleaseVersion);

			ActiveWorker.ReportProgress(CurrentProgress + (int)(ProgessMax * (ProcessValue++ / ProcessMax)), "Get customer files...");
			CopyCustomerSettingFiles(ProjectSettings);

			// cancellation point
			if (ActiveWorker.CancellationPending)
				return;

			ActiveWorker.ReportProgress(CurrentProgress + (int)(ProgessMax * (ProcessValue++ / ProcessMax)), "Get postbuild tools...");
			// Copy postbuild utilities to input folder
			CryptoModule.CryptFunctions.DirectoryCopyDecrypt(ProjectSettings.PostBuildUtilitiesFolderPathOrigin, ProjectSettings.PostBuildUtilitiesFolderPathInput, true);

			// cancellation point
			if (ActiveWorker.CancellationPending)
				return;

			CryptoModule.CryptFunctions.CopyFileDecrypt(ProjectSettings.LinkerScriptFilePathOrigin, ProjectSettings.InputFolderPath);

			// cancellation point
			if (ActiveWorker.CancellationPending)
				return;

			CryptoModule.CryptFunctions.CopyFileDecrypt(ProjectSettings.BootloaderFirmwareFilePathOrigin, ProjectSettings.InputFolderPath);

			// cancellation point
			if (ActiveWorker.CancellationPending)
				return;

			CryptoModule.CryptFunctions.CopyFileDecrypt(ProjectSettings.TargetLinkVariablesFilePathOrigin, ProjectSettings.InputFolderPath);

			// cancellation point
			if (ActiveWorker.CancellationPending)
				return;

			ActiveWorker.ReportProgress(CurrentProgress + (int)(ProgessMax * (ProcessValue++ / ProcessMax)), "Get framework object code...");
			// Copy basis software, except *.zip files
			CryptoModule.CryptFunctions.DirectoryCopyDecrypt(ProjectSettings.ObjectsFolderPathOrigin, ProjectSettings.ObjectsFolderPathInput, false);

			// Copy and unzip zipped basis software
			string[] zipPaths = Directory.GetFiles(ProjectSettings.ObjectsFolderPathInput, "*.zip");
			foreach (string zipPath in zipPaths)
			{
				// A random folder name keeps each archive's extraction apart from existing object
				// files and from other archives.
				string extractPath = Path.Combine(ProjectSettings.ObjectsFolderPathInput, Path.GetFileNameWithoutExtension(Path.GetRandomFileName()));

				// unzip to temp extraction folder
				ZipFile.ExtractToDirectory(zipPath, extractPath);

				// copy all files from the extraction folder to the basis folder
				DirectoryCopy(extractPath, ProjectSettings.ObjectsFolderPathInput, false);

				// remove zip and temp extraction folder
				File.Delete(zipPath);
				Directory.Delete(extractPath, true);
			}

			// cancellation point
			if (ActiveWorker.CancellationPending)
				return;

			// Copy version source file to source folder
			string srcDir = Path.GetDirectoryName(ProjectSettings.VersionSourceFilePathOrigin);
			string dstDir = Path.GetDirectoryName(ProjectSettings.VersionSourceFilePathInput);

			// The whole folder around the version file is copied, not just the file.
			// CreateVersionInfoFile then edits the copy.
			CryptoModule.CryptFunctions.DirectoryCopyDecrypt(srcDir, dstDir, true);

			// cancellation point
			if (ActiveWorker.CancellationPending)
				return;

			ActiveWorker.ReportProgress(CurrentProgress + (int)(ProgessMax * (ProcessValue++ / ProcessMax)), "Create new firmware version info...");
			// Create version info file
			CreateVersionInfoFile(MyProject);

			// cancellation point
			if (ActiveWorker.CancellationPending)
				return;

			ActiveWorker.ReportProgress(CurrentProgress + (int)(ProgessMax * (ProcessValue++ / ProcessMax)), "Check user source code...");
			// Check user code 
			foreach (SdkModule module in ProjectSettings.GetUserSelectedModules())
			{
				// temp file path to user files of the module
				string tempModuleInputFolder = ProjectSettings.GetModulePathInput(module);

				// get list of all user codefiles
				List<string> userCodeFiles = Directory.GetFiles(tempModuleInputFolder).ToList();

				foreach (string codeFile in userCodeFiles)
				{
					// check code of each customer file
					string responseDescript;
					if (!BuildUtilities.UserFileValidation.CheckUserFile(codeFile, out responseDescript))
						throw new SdkException(SdkException.ErrorTypes.PreBuildError_ModuleUserFileValidationFailed, responseDescript);

					// cancellation point
					if (ActiveWorker.CancellationPending)
						return;
				}
			}



		}


		/// <summary>
		/// Rollout runs in this order: re-check the licence, confirm the version is still unused,
		/// record the build, upload the outputs and description file, then copy locally. The build
		/// record is written before the uploads, so a failed upload leaves the version recorded on
		/// the server.
		/// </summary>
		private void RollOutFirmwareToCustomer(Settings ProjectSettings, BackgroundWorker ActiveWorker, int ProgessMax, int CurrentProgress)
		{
			string uniqueUserId = UserDataManagement.EncryptedUserData.GetString("uniqueUserId");

			// cancellation point
			if (ActiveWorker.CancellationPending)
				return;

			double ProcessMax = 6;
			double ProcessValue = 1;

			ActiveWorker.ReportProgress(CurrentProgress + (int)(ProgessMax * (ProcessValue++ / ProcessMax)), "Check license...");
			RestApi.TableDefinition.SDKLicensing SdkLicenseResult;

			// check if device is licensed
			UserDataManagement.UserData.LicenseResponse licResponse;
			if (!UserDataManagement.UserData.Data.CheckLicensedSession(out licResponse))
			{
				Logging.WriteToLog(Logging.LoggingMsg.Error, "Failed to check license! " + licResponse.ToString());
				throw new SdkException(SdkException.ErrorTypes.LicenseError_NoSdkLicenseFoundAfterBuild, licResponse.ToString());
			}

			// cancellation point
			if (ActiveWorker.CancellationPending)
				return;

			// Check if releases are allowed
			if (!UserDataManagement.UserData.Data.GetSdkLicenseEntry(out SdkLicenseResult))
			{
				Logging.WriteToLog(Logging.LoggingMsg.Error, "Failed to get sdk license entry from server! ");
				throw new SdkException(SdkException.ErrorTypes.LicenseError_SdkLicServerErrorAfterBuild);
			}

			// cancellation point
			if (ActiveWorker.CancellationPending)
				return;
			ActiveWorker.ReportProgress(CurrentProgress + (int)(ProgessMax * (ProcessValue++ / ProcessMax)), "Check software release version online...");

			// check if builds service entry with release version already exists
			if (!CheckIfSoftwareReleaseAlreadyBuild(ProjectSettings.SoftwareReleaseVersion))
			{
				Logging.WriteToLog(Logging.LoggingMsg.Error, "Failed to check software release version!");
				throw new SdkException(SdkException.ErrorTypes.RollOutError_ReleaseVersionAlreadyExists);
			}

			// cancellation point
			if (ActiveWorker.CancellationPending)
				return;

			// upload build info to database
			ActiveWorker.ReportProgress(CurrentProgress + (int)(ProgessMax * (ProcessValue++ / ProcessMax)), "Write build info to database...");
			if (!WriteBuildInfoToDatabase(uniqueUserId, SdkLicenseResult.SdkLicenseId, ProjectSettings.SoftwareReleaseVersion))
			{
				Logging.WriteToLog(Logging.LoggingMsg.Error, "Failed to write build info to database!");
				throw new SdkException(SdkException.ErrorTypes.RollOutError_UploadBuildInfoToDbFailed);
			}

			// cancellation point
			if (ActiveWorker.CancellationPending)
				return;

			// Upload build files to database
			ActiveWorker.ReportProgress(CurrentProgress + (int)(ProgessMax * (ProcessValue++ / ProcessMax)), "Upload files to build folder...");
			if (!UploadFilesToBuildFolder(ProjectSettings.OutputFolderPath, ProjectSettings.SoftwareReleaseVersion))
			{
				Logging.WriteToLog(Logging.LoggingMsg.Error, "Failed to upload files to build folder!");
				throw new SdkException(SdkException.ErrorTypes.RollOutError_UploadBuildFilesFailed);
			}

			// cancellation point
			if (ActiveWorker.CancellationPending)
				return;

			ActiveWorker.ReportProgress(CurrentProgress + (int)(ProgessMax * (ProcessValue++ / ProcessMax)), "Upload software description file...");
			// The description file name must match what CreateSoftwareDescriptionFile wrote: the
			// release name prefix, then the version, then ".xml".
			if (!UploadSoftwareDescriptionFile(Path.Combine(ProjectSettings.OutputFolderPath, (ProjectSettings.projectSettings.ReleaseNamePrefix + ProjectSettings.SoftwareReleaseVersion + ".xml"))))
			{
				Logging.WriteToLog(Logging.LoggingMsg.Error, "Failed to upload software description file!");
				throw new SdkException(SdkException.ErrorTypes.RollOutError_UploadSoftwareDescriptionFileFailed);
			}

			// cancellation point
			if (ActiveWorker.CancellationPending)
				return;

			ActiveWorker.ReportProgress(CurrentProgress + (int)(ProgessMax * (ProcessValue++ / ProcessMax)), "Copy firmware files to release folder...");
			if (!CopyOutputToUserWorkspace(ProjectSettings.OutputFolderPath, ProjectSettings.FirmwareReleaseFolderPath, ProjectSettings.SoftwareReleaseVersion))
			{
				Logging.WriteToLog(Logging.LoggingMsg.Error, "Failed to copy firmware files to release folder!");
				throw new SdkException(SdkException.ErrorTypes.RollOutError_CopyBuildToWorkspaceFailed);
			}
		}

		private bool WriteBuildInfoToDatabase(string UniqueUserId, string SdkLicenseId, string softwareReleaseVersion)
		{
			RestApi.TableDefinition.SDKBuilds table = new RestApi.TableDefinition.SDKBuilds();
			// Later parameter-version counting reads the first 10 characters of this field as the
			// date.
			table.BuildDateTime = DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss");
			table.BuildFirmwareVersion = softwareReleaseVersion;
			table.BuildFromUniqueUserId = UniqueUserId;
			table.BuildWithSdkLicenseId = SdkLicenseId;

			return RestApi.RestDataProvider.Client.Post(table);
		}

		/// <summary>
		/// Returns true only when the version appears nowhere: not in the build records, the
		/// service description files, or the build folder files. The file checks look for "V"
		/// followed by the version and ".xml" as a substring.
		/// </summary>
		private bool CheckIfSoftwareReleaseAlreadyBuild(string softwareReleaseVersion)
		{
			// get all available builds
			List<RestApi.TableDefinition.SDKBuilds> builds = RestApi.RestDataProvider.Client.Get<RestApi.TableDefinition.SDKBuilds>();

			// get all available service descriptions
			List<string> ServiceDescriptionFiles = RestApi.RestHelperFunc.GetListOfAllSoftwareDescriptionFiles();

			// get all available build files
			List<string> BuildFiles = RestApi.RestHelperFunc.GetListOfDirectoryFiles<RestApi.TableDefinition.FileSdkBuildFolder>("");

			// check if software build version is already in build list
			if (builds.Exists(item => item.BuildFirmwareVersion == softwareReleaseVersion) == true)
				return false;

			// check if software build is already in service files
			if (ServiceDescriptionFiles.Exists(x => x.Contains("V" + softwareReleaseVersion + ".xml")) == true)
				return false;

			// check if software build is already in build files
			if (BuildFiles.Exists(x => x.Contains("V" + softwareReleaseVersion + ".xml")) == true)
				return false;

			// everything in order
			return true;
		}

		private bool UploadFilesToBuildFolder(string outputFolderPath, string softwareReleaseVersion)
		{
			// Upload firmware build file
			List<string> FirmwareFolderFiles = Directory.GetFiles(outputFolderPath).ToList();
			return RestApi.RestHelperFunc.UploadFileBuildFolder(FirmwareFolderFiles, softwareReleaseVersion);
		}

		private bool UploadSoftwareDescriptionFile(string softwareDescriptionFilePath)
		{
			return RestApi.RestHelperFunc.UploadSoftwareDescriptionFile(softwareDescriptionFilePath, "SDK");
		}

		/// <summary>
		/// Copies the flat output folder into a subfolder named after the version, overwriting
		/// files already there. The .eefx files are left out of this local copy.
		/// </summary>
		private bool CopyOutputToUserWorkspace(string OutputFolderPath, string UserFirmwareReleaseFolderPath, string softwareReleaseVersion)
		{
			// read output folder
			List<string> FirmwareFolderFiles = Directory.GetFiles(OutputFolderPath).ToList();

			// destination folder, subfolder with release version
			string destinationFolder = Path.Combine(UserFirmwareReleaseFolderPath, softwareReleaseVersion);

			// create folder if not already exists
			if (Directory.Exists(destinationFolder) == false)
			{
				// CreateFolder reports false for a folder that already exists, so it is only
				// called after the existence check.
				if (CreateFolder(destinationFolder) == false)
				{
					return false;
				}
			}

			foreach (string firmwareFilePath in FirmwareFolderFiles)
			{
				// don't copy eefx file
				if (firmwareFilePath.EndsWith(".eefx"))
					continue;

				string destinationFilePath;
				if (CopyFileToFolder(firmwareFilePath, destinationFolder, out destinationFilePath) == false)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Points the shared module manager and the toolchain at this build's paths, then compiles
		/// and runs the post-build script. Compiler and suppress options replace the manager's
		/// values only when they are non-blank.
		/// </summary>
		private void BuildProcess(Settings ProjectSettings, BackgroundWorker ActiveWorker, int ProgressMax, int CurrentProgress)
		{
			CompilerBuildSettings ModuleBuildSettings;

			double ProcessMax = 2;
			double ProcessValue = 1;

			// cancellation point
			if (ActiveWorker.CancellationPending)
				return;

			ActiveWorker.ReportProgress(CurrentProgress + (int)(ProgressMax * (ProcessValue++ / ProcessMax)), "Starting Keil build process...");

			// set keil folder path
			if (!ModuleManager.Manager.SetKeilPath(ProjectSettings.KeilFolderPath))
				throw new SdkException(SdkException.ErrorTypes.BuildError_KeilPathError);
			// ModuleManager is a shared singleton, so every path is reassigned on each build so
			// that values from a previous project do not carry over.
			ModuleManager.Manager.LinkerScriptPath = ProjectSettings.LinkerScriptFilePathInput;
			ModuleManager.Manager.TargetFolderPath = ProjectSettings.CompilerFolderPath;
			ModuleManager.Manager.TargetFileName = ProjectSettings.buildSettings.FirmwareHexFileNamePreMerge;
			ModuleManager.Manager.ObjectsFolderPath = ProjectSettings.ObjectsFolderPathInput;
			ModuleManager.Manager.InputFolderPath = ProjectSettings.InputFolderPath;
			ModuleManager.Manager.MapFilePath = ProjectSettings.MapFilePathCompiler;
			ModuleManager.Manager.HardwareType = ProjectSettings.frameworkSettings.HardwareType;

			if (string.IsNullOrWhiteSpace(ProjectSettings.frameworkSettings.CompilerOptionsString) == false)
			{
				ModuleManager.Manager.CompilerOptionsString = ProjectSettings.frameworkSettings.CompilerOptionsString;
			}
			if (string.IsNullOrWhiteSpace(ProjectSettings.frameworkSettings.CompilerDefinesString) == false)
			{
				ModuleManager.Manager.CompilerDefinesString = ProjectSettings.frameworkSettings.CompilerDefinesString;
			}
			if (string.IsNullOrWhiteSpace(ProjectSettings.frameworkSettings.CompilerSuppressString) == false)
			{
				ModuleManager.Manager.CompilerSuppressString = ProjectSettings.frameworkSettings.CompilerSuppressString;
			}
			// prepare build and get build settings
			ModuleManager.Manager.PrepareBuild(ProjectSettings, out ModuleBuildSettings);

			// cancellation point
			if (ActiveWorker.CancellationPending)
				return;

			ActiveWorker.ReportProgress(CurrentProgress + (int)(ProgressMax * (ProcessValue++ / ProcessMax)), "Running Keil toolchain...");

			// create and start make process
			ModuleBuildSettings.HexFilePath = ProjectSettings.FirmwareHexFilePathCompilerPreMerge;
			
			// make sure keil compiler path is still set
			if (!Compiler.KeilCompiler.SetKeilPath(ProjectSettings.KeilFolderPath))
				throw new SdkException(SdkException.ErrorTypes.BuildError_KeilPathError);

			Compiler.KeilCompiler.BuildProject(ModuleBuildSettings);

			// cancellation point
			if (ActiveWorker.CancellationPending)
				return;

			CompilerPostBuild.PostBuildScript.CallPostBuildScript(ProjectSettings);

			// cancellation point
			if (ActiveWorker.CancellationPending)
			{
				return;
			}
		}

		/// <summary>
		/// Manage post build workflow.
		/// </summary>
		private static void PostBuildProcess(Settings settings, BackgroundWorker ActiveWorker, int ProgessMax, int CurrentProgress)
		{
			try
			{
				// exit point
				if (ActiveWorker.CancellationPending)
					return;

				double ProcessMax = 14;
				double ProcessValue = 1;

				ActiveWorker.ReportProgress(CurrentProgress + (int)(ProgessMax * (ProcessValue++ / ProcessMax)), "Start post build process...");
				ActiveWorker.ReportProgress(CurrentProgress + (int)(ProgessMax * (ProcessValue++ / ProcessMax)), "Buildfolder housekeeping...");
				// The post-build folder is deleted first because CreateFolder fails on a folder
				// that exists.
				if (DeleteFolder(settings.PostBuildFolderPath) == false)
				{
					Logging.WriteToLog(Logging.LoggingMsg.Error, "Failed to delete build folder!");
					throw new SdkException(SdkException.ErrorTypes.PostBuildError_DeleteBuildFolderFailed);
				}

				if (CreateFolder(settings.PostBuildFolderPath) == false)
				{
					Logging.WriteToLog(Logging.LoggingMsg.Error, "Failed to create build folder!");
					throw new SdkException(SdkException.ErrorTypes.PostBuildError_CreateBuildFolderFailed);
				}
				// This fails if the output folder already exists, because CreateFolder does not
				// accept an existing folder.
				if (CreateFolder(settings.OutputFolderPath) == false)
				{
					Logging.WriteToLog(Logging.LoggingMsg.Error, "Failed to create output folder!");
					throw new SdkException(SdkException.ErrorTypes.PostBuildError_CreateOutputFolderFailed);
				}

				// cancellation point
				if (ActiveWorker.CancellationPending)
					return;

				ActiveWorker.ReportProgress(CurrentProgress + (int)(ProgessMax * (ProcessValue++ / ProcessMax)), "Copying files...");

				// Copy firmware hexfile to build folder
				if (CopyFile(settings.FirmwareHexFilePathCompilerPostMerge, settings.FirmwareHexFilePathPostBuild) == false)
				{
					Logging.WriteToLog(Logging.LoggingMsg.Error, "Failed to copy firmware hex file!");
					throw new SdkException(SdkException.ErrorTypes.PostBuildError_CopyHexFileFailed);
				}

				// Copy firmware binfile to build folder
				if (CopyFile(settings.FirmwareBinFilePathCompiler, settings.FirmwareBinFilePathPostBuild) == false)
				{
					Logging.WriteToLog(Logging.LoggingMsg.Error, "Failed to copy firmware bin file!");
					throw new SdkException(SdkException.ErrorTypes.PostBuildError_CopyBinFileFailed);
				}

				// Copy firmware version file
				if (CopyFile(settings.VersionSourceFilePathInput, settings.VersionSourceFilePathPostBuild) == false)
				{
					Logging.WriteToLog(Logging.LoggingMsg.Error, "Failed to copy version containig file!");
					throw new SdkException(SdkException.ErrorTypes.PostBuildError_CopyVersionFileFailed);
				}

				// cancellation point
				if (ActiveWorker.CancellationPending)
					return;

				ActiveWorker.ReportProgress(CurrentProgress + (int)(ProgessMax * (ProcessValue++ / ProcessMax)), "Load variables config files...");
				
				// copy default config files to processing folder
				CryptoModule.CryptFunctions.DirectoryCopyDecrypt(settings.VariableConfigFolderPathOrigin, settings.VariableConfigFolderPathInput, true);

				// Load variable configs from folder
				List<VariableConfigManager.TypeDefinition.VariableConfig> variableConfigs = VariableConfigManager.VariableConfigProvider.LoadAllConfigsFromFolder(settings.VariableConfigFolderPathInput);


				// cancellation point
				if (ActiveWorker.CancellationPending)
					return;

				// variable content for software description files (contains original firmware variables and module variables)
				List<BuildUtilities.TargetLinkDDVariable> softwareDescriptionVariables = new List<BuildUtilities.TargetLinkDDVariable>();

				// Load baseis variable list
				ActiveWorker.ReportProgress(CurrentProgress + (int)(ProgessMax * (ProcessValue++ / ProcessMax)), "Loading basis variable file...");
				List<BuildUtilities.TargetLinkDDVariable> originalVariables = BuildUtilities.TargetLinkDDFileClass.GetVariables(settings.TargetLinkVariablesFilePathInput);

				// cancellation point
				if (ActiveWorker.CancellationPending)
					return;

				// Load variable list of selected submodules
				if (originalVariables == null)
				{
					Logging.WriteToLog(Logging.LoggingMsg.Error, "Failed to load basis varaible file!");
					throw new SdkException(SdkException.ErrorTypes.PostBuildError_LoadBasisVariableFileFailed);
				}

				ActiveWorker.ReportProgress(CurrentProgress + (int)(ProgessMax * (ProcessValue++ / ProcessMax)), "Loading additional variable file...");
				// Variables are gathered from every available module, selected or not. The list is
				// read from Program.settings, not from the settings argument.
				List<SdkModule> availableModules = Program.settings.frameworkSettings.sdkModules.ToList();
				List<BuildUtilities.TargetLinkDDVariable> moduleVariables = new List<BuildUtilities.TargetLinkDDVariable>();
				List<BuildUtilities.TargetLinkDDGroup> moduleGroups = new List<BuildUtilities.TargetLinkDDGroup>();

				foreach (SdkModule module in availableModules)
				{
					string variableFilePath = Path.Combine(settings.GetModulePathInput(module), module.VariablesFileName);
					List<BuildUtilities.TargetLinkDDVariable> fileVariables = BuildUtilities.TargetLinkDDFileClass.GetVariables(variableFilePath);
					if (fileVariables == null)
					{
						Logging.WriteToLog(Logging.LoggingMsg.Error, "Failed to load additional varaible file!");
						throw new SdkException(SdkException.ErrorTypes.PostBuildError_LoadAdditionalVariableFileFailed);
					}
					// check variables for duplicates and add to list
					foreach (var NewVar in fileVariables)
					{
						// detect duplicate
						if (originalVariables.Exists(item => item.Name == NewVar.Name) ||
							moduleVariables.Exists(item => item.Name == NewVar.Name))
						{
							Logging.WriteToLog(Logging.LoggingMsg.Error, "Variable duplicate found in additional variables file! (" + NewVar.Name + ")");
							throw new SdkException(SdkException.ErrorTypes.PostBuildError_VariableDuplicateError, "Duplicate: " + NewVar.Name);
						}

						// variable passed first check
						moduleVariables.Add(NewVar);
					}
					// add module group
					moduleGroups.Add(new BuildUtilities.TargetLinkDDGroup() { GroupName = module.Name, Variables = fileVariables });
				}

				// cancellation point
				if (ActiveWorker.CancellationPending)
					return;

				// add variables from different sources to one list
				softwareDescriptionVariables.AddRange(originalVariables);
				// Basis variables come first, then module variables in module order. Addresses are
				// filled in afterwards from the map file.
				softwareDescriptionVariables.AddRange(moduleVariables);

				// Create software description file
				ActiveWorker.ReportProgress(CurrentProgress + (int)(ProgessMax * (ProcessValue++ / ProcessMax)), "Loading map file...");

				// cancellation point
				if (ActiveWorker.CancellationPending)
					return;

				// Load map file with variable addresses
				List<BuildUtilities.MapFileVariable> MapFileVariables = BuildUtilities.MapFileClass.GetAllVariablesFromMapFile(settings.MapFilePathCompiler);

				// cancellation point
				if (ActiveWorker.CancellationPending)
					return;

				if (MapFileVariables == null)
				{
					Logging.WriteToLog(Logging.LoggingMsg.Error, "Failed to load map file!");
					throw new SdkException(SdkException.ErrorTypes.PostBuildError_LoadMapFileFailed);
				}

				// update variable memory addresses
				ActiveWorker.ReportProgress(CurrentProgress + (int)(ProgessMax * (ProcessValue++ / ProcessMax)), "Updating variable addresses (merge file content)...");
				// Update variable reddresses
				BuildUtilities.SoftwareDescriptionFileClass.UpdateAddresses(ref softwareDescriptionVariables, MapFileVariables);

				// cancellation point
				if (ActiveWorker.CancellationPending)
					return;

				// Create software description file
				ActiveWorker.ReportProgress(CurrentProgress + (int)(ProgessMax * (ProcessValue++ / ProcessMax)), "Creating software description file...");
				BuildUtilities.SoftwareDescriptionFileClass.CreateSoftwareDescriptionFile(settings.PostBuildFolderPath, softwareDescriptionVariables,
					settings.SoftwareReleaseVersion, settings.projectSettings.ECUHardwareType, settings.projectSettings.ReleaseNamePrefix, settings.OutputFolderPath);

				// cancellation point
				if (ActiveWorker.CancellationPending)
					return;

				// Create default variables config file
				ActiveWorker.ReportProgress(CurrentProgress + (int)(ProgessMax * (ProcessValue++ / ProcessMax)), "Creating default variables config file...");
				// The numeric arguments 911, 0, 0 and 0 are passed through unchanged to the config
				// file creator.
				if (!BuildUtilities.VariablesConfigFileClass.CreateVariablesDefaultConfig(originalVariables, moduleGroups, settings.projectSettings.ECUHardwareType,
					settings.projectSettings.VariableConfigDescriptionHeader, 911, 0, 0, 0, settings.OutputFolderPath, settings.projectSettings.VariableConfigFileNamePrefix, settings.SoftwareReleaseVersion))
				{
					Logging.WriteToLog(Logging.LoggingMsg.Error, "Failed to create default variables config file!");
					throw new SdkException(SdkException.ErrorTypes.PostBuildError_DefaultVariableConfigCreationError);
				}

				// cancellation point
				if (ActiveWorker.CancellationPending)
					return;

				ActiveWorker.ReportProgress(CurrentProgress + (int)(ProgessMax * (ProcessValue++ / ProcessMax)), "Creating customer variables config file...");
				// Every customer config is extended with the module groups. The first failure
				// aborts with the name of that config file.
				foreach (VariableConfigManager.TypeDefinition.VariableConfig config in variableConfigs)
				{
					bool result = BuildUtilities.VariablesConfigFileClass.ExtentVariablesConfig(config, moduleGroups, settings.SoftwareReleaseVersion, settings.OutputFolderPath);
					if (result == false)
					{
						Logging.WriteToLog(Logging.LoggingMsg.Error, "Failed to extent variables config files!");
						throw new SdkException(SdkException.ErrorTypes.PostBuildError_ExtendVariableConfigError, Path.GetFileName(config.GetFullPath()));
					}

					// cancellation point
					if (ActiveWorker.CancellationPending)
						return;
				}

				// generate eef file
				ActiveWorker.ReportProgress(CurrentProgress + (int)(ProgessMax * (ProcessValue++ / ProcessMax)), "Creating firmware flash file (*.EEF)...");
				if (!BuildUtilities.BootloaderFileClass.GenerateEefFile(settings.PostBuildFolderPath, settings.projectSettings.DfuTargetName, settings.FirmwareHexFilePathPostBuild,
					settings.projectSettings.ReleaseNamePrefix, settings.VersionSourceFilePathPostBuild, settings.frameworkSettings.VersionContainingVariableName, settings.OutputFolderPath))
				{
					Logging.WriteToLog(Logging.LoggingMsg.Error, "Failed to create firmware flash file (*.EEF)!");
					throw new SdkException(SdkException.ErrorTypes.PostBuildError_FlashFileEefCreationError);
				}

				// cancellation point
				if (ActiveWorker.CancellationPending)
					return;

				// encrypt bin file and pack it into eefx format file
				Logging.WriteToLog(Logging.LoggingMsg.Standard, "Creating firmware flash file (*.EEFX)...");
				if (!BuildUtilities.BootloaderFileClass.GenerateEefxFile(settings.OutputFolderPath, settings.FirmwareBinFilePathPostBuild, settings.frameworkSettings.BootloaderEncryptionKey, settings.frameworkSettings.FileEncryptionKey, settings.SoftwareReleaseVersion,
					settings.frameworkSettings.HardwareType, settings.frameworkSettings.MinRequiredBootloaderVersion, settings.projectSettings.ReleaseNamePrefix))
				{
					Logging.WriteToLog(Logging.LoggingMsg.Error, "Failed to create firmware flash file (*.EEFX)!");
					throw new SdkException(SdkException.ErrorTypes.PostBuildError_FlashFileEefxCreationError);
				}

				// cancellation point
				if (ActiveWorker.CancellationPending)
					return;

				// House keeping
				ActiveWorker.ReportProgress(CurrentProgress + (int)(ProgessMax * (ProcessValue++ / ProcessMax)), "Buildfolder housekeeping...");
				// The folder is emptied first and then deleted, and the return values of both
				// calls are ignored here.
				ClearFolder(settings.PostBuildFolderPath);
				DeleteFolder(settings.PostBuildFolderPath);
				ActiveWorker.ReportProgress(CurrentProgress + (int)(ProgessMax * (ProcessValue++ / ProcessMax)), "PostBuild process successfully finished!");
			}
			catch (SdkException ex)
			{
				// SdkException is passed through so its error type is kept and not wrapped as
				// unknown.
				throw ex;
			}
			catch (Exception ex)
			{
				Logging.WriteToLog(Logging.LoggingMsg.Exeption, ex.ToString());
				throw new SdkException(SdkException.ErrorTypes.PostBuildError_UNKNOWN_Exception, ex.ToString());
			}
		}

		/// <summary>
		/// Returns false when the folder already exists, not only when creation fails.
		/// </summary>
		private static bool CreateFolder(string BuildFolderPath)
		{
			if (!Directory.Exists(BuildFolderPath))
			{
				DirectoryInfo result = Directory.CreateDirectory(BuildFolderPath);
				return result.Exists;
			}
			else
			return false;
		}

		/// <summary>
		/// Returns true when the folder is missing or ends up empty. Files still locked make the
		/// Delete calls throw before the emptiness check.
		/// </summary>
		private static bool ClearFolder(string BuildFolderPath)
		{
			// Delete all files and directories
			if (Directory.Exists(BuildFolderPath))
			{
				// remove all included files and folders
				DirectoryInfo di = new DirectoryInfo(BuildFolderPath);
				foreach (FileInfo file in di.GetFiles())
				{
					file.Delete();
				}
				foreach (DirectoryInfo dir in di.GetDirectories())
				{
					dir.Delete(true);
				}

				// check if it's empty
				di = new DirectoryInfo(BuildFolderPath);
				if (di.GetDirectories().Count() == 0 && di.GetFiles().Count() == 0)
					return true;
				else
					return false;

			}
			else
				return true;
		}

		/// <summary>
		/// A folder that does not exist counts as deleted.
		/// </summary>
		private static bool DeleteFolder(string BuildFolderPath)
		{
			// Delete all files and directories
			if (Directory.Exists(BuildFolderPath))
			{
				// remove folder incl. all subelements
				Directory.Delete(BuildFolderPath, true);

				// check if exists
				return !Directory.Exists(BuildFolderPath);
			}
			else
				return true;
		}

		/// <summary>
		/// Throws an SdkException when the source is missing. Existing destination files are never
		/// overwritten, because CopyTo with false throws on a name clash.
		/// </summary>
		private static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
		{
			// report failed copy
			DirectoryInfo dir = new DirectoryInfo(sourceDirName);
			if (!dir.Exists)
			{
				throw new SdkException(SdkException.ErrorTypes.FileSystemError_DirectoryNotFoundToCopy, sourceDirName);
			}

			DirectoryInfo[] dirs = dir.GetDirectories();
			// report failed copy
			Directory.CreateDirectory(destDirName);

			// Copy all files
			FileInfo[] files = dir.GetFiles();
			foreach (FileInfo file in files)
			{
				string tempPath = Path.Combine(destDirName, file.Name);
				file.CopyTo(tempPath, false);
			}

			// If copying subdirectories, copy them and their contents to new location. 
			if (copySubDirs)
			{
				foreach (DirectoryInfo subdir in dirs)
				{
					string tempPath = Path.Combine(destDirName, subdir.Name);
					DirectoryCopy(subdir.FullName, tempPath, copySubDirs);
				}
			}
		}

		/// <summary>
		/// On failure the out path is null.
		/// </summary>
		private static bool CopyFileToFolder(string filePath, string destinationFolder, out string destinationFilePath)
		{
			string fileName = Path.GetFileName(filePath);
			destinationFilePath = Path.Combine(destinationFolder, fileName);

			// copy file to destination, overwrite if already existing
			if (CopyFile(filePath, destinationFilePath) == true)
			{
				return true;
			}
			else
			{
				destinationFilePath = null;
				return false;
			}
		}

		/// <summary>
		/// Overwrites the destination. A missing source makes File.Copy throw rather than return
		/// false.
		/// </summary>
		private static bool CopyFile(string filePath, string destinationFilePath)
		{
			// create subfolder if not already created
			if (Directory.Exists(Path.GetDirectoryName(destinationFilePath)) == false)
			{
				CreateFolder(Path.GetDirectoryName(destinationFilePath));
			}

			// copy file to destination, overwrite if already existing
			File.Copy(filePath, destinationFilePath, true);

			if (File.Exists(destinationFilePath))
			{
				// file copy should be successfull...
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Try to extract the current firmware version string from a version containing file (*.c).
		/// </summary>
		/// <param name="versionContainfFilePath">File path toversion containing file.</param>
		/// <param name="versionContaingVariableName">Name of version containing variable.</param>
		/// <returns>Version string substring as "2017052400" or "1.1.65"</returns>
		internal static string GetVersionFromSource(string versionContainfFilePath, string versionContaingVariableName)
		{
			string line;

			// Read the file line by line.  
			using (StreamReader file = new StreamReader(versionContainfFilePath))
			{
				while ((line = file.ReadLine()) != null)
				{
					// cut out white spaces, even beginning tabs (\t)
					string editedLine = Regex.Replace(line, @"\t|\n|\r", "");
					editedLine = editedLine.Replace(" ", "");

					// check if it's the variable declaration that contains the version
					if (!(editedLine.Contains(versionContaingVariableName)))
					{
						// version containing variable was not found in current line, next...
						continue;
					}

					// cut the version value string out of the code line
					int index = editedLine.IndexOf('=');
					// A line with no '=' gives index −1, and the substring then starts at 0 and drops
					// one trailing character.
					string version = editedLine.Substring(index + 1, editedLine.Length - 2 - index);

					// return version value
					return version;
				}
			}
			return "";
		}
	}
}
