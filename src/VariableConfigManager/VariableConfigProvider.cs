using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VariableConfigManager.TypeDefinition;
using System.Xml;
using System.IO;
using System.Reflection;

namespace VariableConfigManager
{
    /// <summary>
    /// Static helpers that load, save and filter VARIABLES_CONFIG_*.xml files. The filters return
    /// new lists and never change the lists they are given.
    /// </summary>
    class VariableConfigProvider
    {
        #region support methods
        /// <summary>
        /// Reads a variable config out of file systems and convert it into the specific file format.
        /// </summary>
        /// <param name="filePath">Path to the config file. Must point to an encrypted file!</param>
        /// <returns>Returns the config object or null if it failed.</returns>
        internal static VariableConfig LoadConfigFromFile(string filePath)
        {
            VariableConfig config = new VariableConfig();

            try { 
                // A file is read only if it exists, ends in ".xml", starts with
                // "VARIABLES_CONFIG_" and is encrypted. Any other file gives null, not an
                // exception.
                if (File.Exists(filePath) && Path.GetExtension(filePath) == ".xml" && Path.GetFileName(filePath).StartsWith("VARIABLES_CONFIG_") && CryptoModule.CryptFunctions.IsEncrypted(filePath))
                {
                    XmlDocument xmlDocument = CryptoModule.CryptFunctions.DecryptXmlFile(filePath);
                    if (xmlDocument == null)
                        return null;

                    // 17 is the length of "VARIABLES_CONFIG_". For example,
                    // "VARIABLES_CONFIG_Motor.xml" gives FileName "Motor", which GetFullPath turns
                    // back into the same file name.
                    config.FileName = Path.GetFileNameWithoutExtension(filePath).Substring(17, Path.GetFileNameWithoutExtension(filePath).Length - 17);
                    config.DirectoryPath = Path.GetDirectoryName(Path.GetFullPath(filePath));

                    XmlAttributeCollection attributes = xmlDocument.DocumentElement.Attributes;
                    // User_Role, the three IDs, the hardware type and Description are required. If
                    // one is missing, .Value on null throws, and the catch below turns that into
                    // null.
                    config.UserRole = Convert.ToInt32(attributes.GetNamedItem("User_Role").Value);
                    config.OemClientId = Convert.ToInt32(attributes.GetNamedItem("OEM_Client_ID").Value);
                    config.SubClientId = Convert.ToInt32(attributes.GetNamedItem("Sub_Client_ID").Value);
                    config.ProjectId = Convert.ToInt32(attributes.GetNamedItem("Project_ID").Value);
                    config.HwType = Convert.ToInt32(attributes.GetNamedItem("ConnectToHardwareType").Value);
                    config.Description = attributes.GetNamedItem("Description").Value;

                    // CreationDate and CreationTool are optional. When absent, the values set by
                    // the constructor stay in place.
                    XmlNode creationDate = attributes.GetNamedItem("CreationDate");
                    XmlNode creationTool = attributes.GetNamedItem("CreationTool");
                    if (creationDate != null)
                        config.CreationDate = creationDate.InnerText;
                    if (creationTool != null)
                        config.CreationTool = creationTool.InnerText;

                    XmlNodeList variables = xmlDocument.GetElementsByTagName("Variables");
                    // Exactly one "Variables" element must exist. If there are none or several,
                    // the file is rejected with null.
                    if (variables.Count == 1)
                    {
                        XmlNode variablesSubNode = variables.Item(0);
                        XmlNodeList variableGroupNodeList = variablesSubNode.ChildNodes;
                        List<VariableGroup> variableGroups = new List<VariableGroup>();
                        // Each child element is a group named after its tag. The text of each
                        // grandchild is a variable name, whatever that grandchild's tag is.
                        foreach (XmlNode variableGroupNode in variableGroupNodeList)
                        {
                            VariableGroup variableGroup = new VariableGroup();
                            variableGroup.GroupName = variableGroupNode.Name;

                            List<string> names = new List<string>();
                            foreach (XmlNode variableNode in variableGroupNode.ChildNodes)
                            {
                                names.Add(variableNode.InnerText);
                            }
                            variableGroup.VariableNames = names;

                            variableGroups.Add(variableGroup);
                        }
                        config.VariablesGroups = variableGroups;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                    return null;
            }
            catch (Exception)
            {
                return null;
            }

            return config;
        }

        /// <summary>
        /// Saves a given config to a xml-file and encrypt it.
        /// </summary>
        /// <param name="ConfigToSave">Config to save</param>
        /// <param name="overWriteFile">true - file will be overwritten. false - file will not be overwritten. Returns false if the file already exists and should not be over written</param>
        /// <param name="optionalSavePath">If different save path is desired it would be specified here.</param>
        /// <returns>Returns whether the file could be saved or not.</returns>
        internal static bool SaveConfigToFile(VariableConfig ConfigToSave, bool overWriteFile = false, string optionalSavePath = null)
        {
            try 
            {
                if (ConfigToSave != null)
                {
                    // Description, DirectoryPath and FileName must be non-blank, and at least one
                    // group must exist. DirectoryPath is required even when optionalSavePath
                    // replaces it.
                    if (ConfigToSave.VariablesGroups != null && ConfigToSave.VariablesGroups.Count() > 0 && !string.IsNullOrWhiteSpace(ConfigToSave.Description) &&
                            !string.IsNullOrWhiteSpace(ConfigToSave.DirectoryPath) && !string.IsNullOrWhiteSpace(ConfigToSave.FileName))
                    {
                        string filePath;
                        if (string.IsNullOrWhiteSpace(optionalSavePath))
                            filePath = ConfigToSave.GetFullPath();
                        else
                            filePath = Path.Combine(optionalSavePath,"VARIABLES_CONFIG_" + ConfigToSave.FileName + ".xml");

                        // When overWriteFile is false, an existing file makes the save fail, and
                        // nothing is written.
                        if (!overWriteFile)
                            if (File.Exists(filePath))
                                return false;

                        XmlWriterSettings settings = new XmlWriterSettings();
                        settings.Indent = true;
                        settings.IndentChars = "\t";

                        StringBuilder xmlBuilder = new StringBuilder();

                        XmlWriter writer = XmlWriter.Create(xmlBuilder, settings);
                        // The root element is "Variables", the same tag the loader expects. It
                        // holds the attributes LoadConfigFromFile reads back.
                        writer.WriteStartElement("Variables");
                        writer.WriteAttributeString("ConnectToHardwareType", ConfigToSave.HwType.ToString());
                        writer.WriteAttributeString("Description", ConfigToSave.Description);
                        writer.WriteAttributeString("User_Role", ConfigToSave.UserRole.ToString());
                        writer.WriteAttributeString("OEM_Client_ID", ConfigToSave.OemClientId.ToString());
                        writer.WriteAttributeString("Sub_Client_ID", ConfigToSave.SubClientId.ToString());
                        writer.WriteAttributeString("Project_ID", ConfigToSave.ProjectId.ToString());
                        // CreationDate and CreationTool are always set to the current values at
                        // save time. Values loaded from the file are not kept.
                        writer.WriteAttributeString("CreationDate", DateTime.Now.ToString());
                        writer.WriteAttributeString("CreationTool", Assembly.GetExecutingAssembly().GetName().Name + " V" + Assembly.GetExecutingAssembly().GetName().Version);

                        foreach (VariableGroup variableGroup in ConfigToSave.VariablesGroups)
                        {
                            // The group name becomes an XML element name. A name that is not a
                            // valid XML name makes the writer throw, and the save returns false.
                            writer.WriteStartElement(variableGroup.GroupName);
                            if (variableGroup.VariableNames != null)
                            {
                                foreach (string variable in variableGroup.VariableNames)
                                {
                                    writer.WriteElementString("NAME", variable);
                                }
                            }
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();

                        // The writer has to be closed before the builder is read, otherwise the
                        // last buffered output can be missing from the string.
                        writer.Close();

                        // The XML is only encrypted and written after it has been fully built, so
                        // a failure while building leaves no partial file.
                        CryptoModule.CryptFunctions.EncryptPFileFromString(xmlBuilder.ToString(), filePath);
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Loads all variable config files of a folder from the file system. The config must be compliant with the file name convention.
        /// </summary>
        /// <param name="folderPath">Path to a folder containing one or more config files.</param>
        /// <returns>Returns a list of configs whose length equals the number of valid config files or zero.</returns>
        internal static List<VariableConfig> LoadAllConfigsFromFolder(string folderPath)
        {
            List<VariableConfig> configList = new List<VariableConfig>();

            try
            {
                if (Directory.Exists(folderPath))
                {
                    // Only the top-level folder is scanned. A missing folder gives an empty list.
                    string[] files = Directory.GetFiles(folderPath);
                    List<string> matchingFiles = new List<string>();
                    foreach (string file in files)
                    {
                        string fullPath = Path.GetFullPath(file);
                        if (Path.GetExtension(fullPath) == ".xml" && Path.GetFileName(fullPath).StartsWith("VARIABLES_CONFIG_"))
                        {
                            matchingFiles.Add(fullPath);    // => convention met!
                        }
                    }

                    // Files that fail to load are skipped without a message. Only the valid
                    // configs are returned.
                    foreach (string variableConfigFile in matchingFiles)
                    {
                        VariableConfig config = LoadConfigFromFile(variableConfigFile);
                        if(config != null)
                        {
                            configList.Add(config);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // If the folder listing itself fails, the whole result is discarded and an empty
                // list is returned.
                return new List<VariableConfig>();
            }

            return configList;
        }

        /// <summary>
        /// Saves a list of configs into a given folder by calling SaveConfigToFile repeatedly.
        /// </summary>
        /// <param name="ConfigsToSave">List of configs that should be saved.</param>
        /// <param name="folderPath">Path that specifies the save location.</param>
        /// <returns>Returns whether all configs could be stored inside the folder or not.</returns>
        internal static bool SaveAllConfigsToFolder(List<VariableConfig> ConfigsToSave, string folderPath)
        {
            // Existing files are never overwritten here. The loop stops at the first config that
            // fails, and the configs already saved stay on disk.
            foreach(VariableConfig config in ConfigsToSave)
            {
                if (!SaveConfigToFile(config, false, folderPath))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Gets all variable names from all variable groups out of the specified config.
        /// </summary>
        /// <param name="Config">Config to analyze</param>
        /// <returns>Returns all variable names contained inside the config.</returns>
        internal static List<string> GetAllVariableNames(VariableConfig Config)
        {
            List<string> returnList = new List<string>();
            // Throws if VariablesGroups is null. Duplicate names found in different groups are
            // kept.
            foreach (VariableGroup group in Config.VariablesGroups)
            {
                if (group.VariableNames != null)
                {
                    returnList.AddRange(group.VariableNames);
                }
            }

            return returnList;
        }

        /// <summary>
        /// Find the actual permissions of the current user in order to handle authentication in the context of variable monitoring.
        /// 0-*-5-*  -> UserRole - OemClientId - SubClientId - ProjectId
        /// </summary>
        /// <param name="ProjectPermissions">A permission string like 11-*-5-*</param>
        /// <param name="AllConfigs">All available variable configs</param>
        /// <returns>Returns a list of configs which are accessible for the current user.</returns>
        internal static List<VariableConfig> GetConfigsToUserPermissions(string ProjectPermissions, List<VariableConfig> AllConfigs)
        {
            //If user should see all configs in the system its role is 11 and OemId,SubClientId and ProjectId are '*' wildcards.
            //This would be the highest role and all permissions for any project would be met (highest)

            List<VariableConfig> configs = new List<VariableConfig>();

            // Several permissions can be joined with ';'. Each one has the form
            // role-oem-subClient-project, for example "11-*-5-*". Entries that do not have exactly
            // four parts are ignored.
            string[] permissions = ProjectPermissions.Split(';');
            foreach(string permission in permissions)
            {
                string[] splitPermission = permission.Split('-');
                if (splitPermission.Count() == 4)    // there should be four elements
                {
                    string role = splitPermission[0];
                    string oemId = splitPermission[1];
                    string subClientId = splitPermission[2];
                    string projectId = splitPermission[3];
                    
                    //First step is to query all configs according to the user role
                    List<VariableConfig> afterRoleFilter = GetConfigsToUserRole(Convert.ToInt32(role),AllConfigs);
                    // A "*" leaves that level unfiltered. Any other value must be an integer,
                    // otherwise Convert.ToInt32 throws, and this method does not catch that.
                    if(oemId != "*")
                        afterRoleFilter = GetConfigsByOemId(Convert.ToInt32(oemId),afterRoleFilter);
                    if (subClientId != "*")
                        afterRoleFilter = GetConfigsBySubClientId(Convert.ToInt32(subClientId), afterRoleFilter);
                    if (projectId != "*")
                        afterRoleFilter = GetConfigsByProjectId(Convert.ToInt32(projectId), afterRoleFilter);

                    //Make sure no doublicates are added
                    foreach (VariableConfig Config in afterRoleFilter)
                    {
                        // Equals is not overridden, so this check only removes duplicates of the
                        // same instance when several permissions match it.
                        if (!configs.Exists(item => item.Equals(Config)))
                        {
                            configs.Add(Config);
                        }
                    }
                }
            }

            return configs;
        }

        /// <summary>
        /// Returns all configs which match the user role OR have a lower user role
        /// ( e.g. This returns all configs if user has with role 11 )
        /// </summary>
        /// <param name="UserRole">User role with which the comparison will be executed</param>
        /// <param name="AllConfigs">All configs</param>
        /// <returns>Returns all configs with user role lower than or equal to the passed.</returns>
        internal static List<VariableConfig> GetConfigsToUserRole(int UserRole, List<VariableConfig> AllConfigs)
        {
            // This compares with <=, so higher role numbers see more configs. For example, role 11
            // sees configs with role 0 through 11.
            return AllConfigs.FindAll(item => (item.UserRole <= UserRole));
        }

        /// <summary>
        /// Returns all configs matching a specific OemId
        /// </summary>
        /// <param name="OemId"></param>
        /// <param name="AllConfigs"></param>
        /// <returns></returns>
        internal static List<VariableConfig> GetConfigsByOemId(int OemId, List<VariableConfig> AllConfigs)
        {
            return AllConfigs.FindAll(item => (item.OemClientId == OemId));
        }

        /// <summary>
        /// Returns all configs matching a specific SubClientId
        /// </summary>
        /// <param name="SubClientId"></param>
        /// <param name="AllConfigs"></param>
        /// <returns></returns>
        internal static List<VariableConfig> GetConfigsBySubClientId(int SubClientId, List<VariableConfig> AllConfigs)
        {
            return AllConfigs.FindAll(item => (item.SubClientId == SubClientId));
        }

        /// <summary>
        /// Returns all configs matching a specific ProjectId
        /// </summary>
        /// <param name="ProjectId"></param>
        /// <param name="AllConfigs"></param>
        /// <returns></returns>
        internal static List<VariableConfig> GetConfigsByProjectId(int ProjectId, List<VariableConfig> AllConfigs)
        {
            return AllConfigs.FindAll(item => (item.ProjectId == ProjectId));
        }

        /// <summary>
        /// Returns all configs matching a specific hardware type
        /// </summary>
        /// <param name="HwType"></param>
        /// <param name="AllConfigs"></param>
        /// <returns></returns>
        internal static List<VariableConfig> GetConfigsByHwType(int HwType, List<VariableConfig> AllConfigs)
        {
            return AllConfigs.FindAll(item => (item.HwType == HwType));
        }

        /// <summary>
        /// This is basically identical with GetConfigsToUserPermissions but to make sure variable monitoring and user permissions does not interfere an extra method here.
        /// </summary>
        /// <param name="HwType">Hardware type like 10 or 40 or 30</param>
        /// <param name="OemId">Specific Oem Client Id, 0 is checked for no filter</param>
        /// <param name="SubClientId">Specific SubClient Id, 0 is checked for no filter</param>
        /// <param name="ProjectId">Specific Project Id, 0 is checked for no filter</param>
        /// <param name="AllConfigs">All available variable configs.</param>
        /// <returns>Returns all configs matching for a specific ecu.</returns>
        internal static List<VariableConfig> GetConfigsToEcu(int HwType, int OemId, int SubClientId, int ProjectId, List<VariableConfig> AllConfigs)
        {
            List<VariableConfig> configs = GetConfigsByHwType(HwType, AllConfigs);
            // In this method 0 means no filter, while GetConfigsToUserPermissions uses "*" for
            // that. The hardware type is always filtered.
            if (OemId != 0)
                configs = GetConfigsByOemId(OemId, configs);
            if (SubClientId != 0)
                configs = GetConfigsBySubClientId(SubClientId, configs);
            if (ProjectId != 0)
                configs = GetConfigsByProjectId(ProjectId, configs);

            return configs;
        }

        /// <summary>
        /// Add a variable name to a variable config. If variable name is already part of the config, it won't do anything.
        /// </summary>
        /// <param name="Config">Adds a variable to the config</param>
        /// <param name="GroupName">The desired group name is eigther assigned to an exiting group or a new group. In the second case a new group will be created.</param>
        /// <param name="VariableName">The variable name which should be added if it does not exist already.</param>
        internal static void AddVariableToConfig(VariableConfig Config, string GroupName, string VariableName)
        {
            // The group and its name list are created on demand, so a config can start empty.
            if (Config.VariablesGroups == null)
                Config.VariablesGroups = new List<VariableGroup>();

            if (!Config.VariablesGroups.Exists(item => (item.GroupName == GroupName)))
            {
                VariableGroup group = new VariableGroup();
                group.GroupName = GroupName;
                Config.VariablesGroups.Add(group);
            }

            VariableGroup groupToUpdate = Config.VariablesGroups.Find(item => (item.GroupName == GroupName));
            if (groupToUpdate.VariableNames == null)
                groupToUpdate.VariableNames = new List<string>();

            // Names are compared case-sensitively and only within the target group. The same name
            // can still exist in other groups.
            if (!groupToUpdate.VariableNames.Exists(item => (item == VariableName)))
            {
                groupToUpdate.VariableNames.Add(VariableName);
            }
        }
        #endregion

    }
}
