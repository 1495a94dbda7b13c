/*
 * Builds and saves variable configuration files through VariableConfigProvider.
 * CreateVariablesDefaultConfig makes a new config named prefix plus release version. It adds the
 * plain variables, grouped by the text before the first underscore, and then the module groups
 * under their name plus "_custom". ExtentVariablesConfig adds only module groups to an existing
 * config. It then rewrites the owner fields from the highest-role permission and appends the
 * version to the description and file name before saving.
 */
using System.Collections.Generic;
using static UserDataManagement.UserData;
using System.Linq;
using VariableConfigManager;
using VariableConfigManager.TypeDefinition;


namespace SDK.BuildUtilities
{
    internal class VariablesConfigFileClass
    {
        #region Production
        //Creating a new def Config
        internal static bool CreateVariablesDefaultConfig(List<TargetLinkDDVariable> ListOfDefaultVariables, 
                                                          List<TargetLinkDDGroup> ListOfModuleVariables,
                                                          int HardwareType, string ConfigDescription,
                                                          int UserRole, int OEM_ID, int SubClientID, int ProjectID,
                                                          string SaveFolderPath, string ConfigSaveNamePrefix, string softwareReleaseVersion)
        {
            // The file name is prefix plus version with no separator: "Cfg_" and "12" give
            // "Cfg_12".
            VariableConfig DefaultConfig = new VariableConfig(HardwareType, 
                    ConfigDescription, ConfigSaveNamePrefix + softwareReleaseVersion,
                    UserRole, OEM_ID, SubClientID,
                    ProjectID, SaveFolderPath);

            AddDefaultVariablesToConfig(ref DefaultConfig, ListOfDefaultVariables);
            AddModuleVariablesToConfig(ref DefaultConfig, ListOfModuleVariables);


            // The save result becomes this method's result.
            return VariableConfigProvider.SaveConfigToFile(DefaultConfig, true, null);
        }

        //Adding Variables to an already existing Config! 
        internal static bool ExtentVariablesConfig(VariableConfigManager.TypeDefinition.VariableConfig Config, 
                                                   List<TargetLinkDDGroup> ListOfModuleVariables, string softwareReleaseVersion, string SaveFolderPath)
        {
            #region do we want to catch this case
            List<ProjectPermission> tmpPermissions = Data.GetPermissionValues();

            // First() throws on an empty permission list; among equal roles the earliest entry is
            // kept.
            ProjectPermission MaxUserRolePermission = tmpPermissions.First();

            foreach (ProjectPermission tmpPermission in tmpPermissions)
            {
                if (tmpPermission.UserRole > MaxUserRolePermission.UserRole)
                    MaxUserRolePermission = tmpPermission;
            }
            
            // A "*" OEM ID sets all three IDs to zero, whatever ClientID and ProjectID hold.
            // Otherwise each must parse as an int, or Convert throws.
            int OEM_ID = (MaxUserRolePermission.OemID == "*") ? 0 : System.Convert.ToInt32(MaxUserRolePermission.OemID);
            int SubClientID = (MaxUserRolePermission.OemID == "*") ? 0 : System.Convert.ToInt32(MaxUserRolePermission.ClientID);
            int ProjectID = (MaxUserRolePermission.OemID == "*") ? 0 : System.Convert.ToInt32(MaxUserRolePermission.ProjectID);
            #endregion


            AddModuleVariablesToConfig(ref Config, ListOfModuleVariables);

            //lets set the new users values for existing vars
            Config.UserRole = MaxUserRolePermission.UserRole;
            Config.OemClientId = OEM_ID;
            Config.SubClientId = SubClientID;
            Config.ProjectId = ProjectID;
            Config.Description = Config.Description + " V" + softwareReleaseVersion;
            // Suffixes stack on each extension: "Cfg_10" becomes "Cfg_10_V12", and the description
            // "Base" becomes "Base V12".
            Config.FileName = Config.FileName + "_V" + softwareReleaseVersion;
            Config.DirectoryPath = SaveFolderPath;

            return VariableConfigProvider.SaveConfigToFile(Config, true, null);
        }

        
        private static void AddDefaultVariablesToConfig(ref VariableConfigManager.TypeDefinition.VariableConfig Config, List<TargetLinkDDVariable> ListOfVariables)
        {
            foreach(TargetLinkDDVariable tdv in ListOfVariables)
            {
                string tmpModuleName = "";
                //search for first "_" in Name
                int found = tdv.Name.IndexOf("_");
                // An index of 0 or -1 leaves the name empty. "Eng_Speed" goes to group "Eng",
                // while "_x" and "speed" go to "UNSORTED".
                if (found > 0)
                    tmpModuleName = tdv.Name.Substring(0, found);
                if (tmpModuleName.Length > 0)
                {
                    VariableConfigProvider.AddVariableToConfig(Config, tmpModuleName, tdv.Name);
                }
                else
                {
                    VariableConfigProvider.AddVariableToConfig(Config, "UNSORTED", tdv.Name);
                }
            }
        }

        private static void AddModuleVariablesToConfig(ref VariableConfigManager.TypeDefinition.VariableConfig Config, List<TargetLinkDDGroup> ListOfGroupVariables)
        {
            // A module group "Brake" is stored as "Brake_custom".
            string groupnameAdd = "_custom";
            foreach (TargetLinkDDGroup tdg in ListOfGroupVariables)
            {
                foreach (TargetLinkDDVariable tdv in tdg.Variables)
                {
                    VariableConfigProvider.AddVariableToConfig(Config, tdg.GroupName + groupnameAdd, tdv.Name);
                }
            }
        }

        #endregion
    }
}
