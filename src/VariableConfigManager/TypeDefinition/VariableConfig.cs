/*
 * Holds one variable config: ownership and hardware ids, file location, a creation stamp and named
 * variable groups. Every constructor chains to the full one. That constructor stamps CreationDate
 * with the local time in current-culture format and CreationTool with the running assembly's name
 * and version, so both reflect construction and not the arguments.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace VariableConfigManager.TypeDefinition
{
    class VariableConfig
    {
        public int UserRole { get; set; }
        public int OemClientId { get; set; }
        public int SubClientId { get; set; }
        public int ProjectId { get; set; }

        public int HwType { get; set; }

        public string Description { get; set; }
        public string DirectoryPath { get; set; }
        public string FileName { get; set; }

        public string CreationDate { get; set; }
        public string CreationTool { get; set; }

        public List<VariableGroup> VariablesGroups { get; set; }

        internal VariableConfig(int HwType, string Description, string FileName, int UserRole, int OemClientId, int SubClientId, int ProjectId, string DirectoryPath, List<VariableGroup> VariablesGroups)
        {
            this.UserRole = UserRole;
            this.OemClientId = OemClientId;
            this.SubClientId = SubClientId;
            this.ProjectId = ProjectId;
            this.HwType = HwType;
            this.Description = Description;
            this.DirectoryPath = DirectoryPath;
            this.FileName = FileName;

            this.CreationDate = DateTime.Now.ToString();
            this.CreationTool = Assembly.GetExecutingAssembly().GetName().Name + " V" + Assembly.GetExecutingAssembly().GetName().Version ;

            this.VariablesGroups = VariablesGroups;
        }

        internal VariableConfig(int HwType, string Description, string FileName, int UserRole, int OemClientId, int SubClientId, int ProjectId, string DirectoryPath) :  this( HwType,  Description,  FileName,  UserRole,  OemClientId,  SubClientId,  ProjectId,  DirectoryPath, new List<VariableGroup>())
        {  
        }

        /// <summary>
        /// DirectoryPath becomes "", so GetFullPath returns just the file name, relative to the
        /// working directory.
        /// </summary>
        internal VariableConfig(int HwType, string Description, string FileName) : this( HwType,  Description,  FileName, 911, 0, 0, 0, "", new List<VariableGroup>())
        {
        }

        /// <summary>
        /// Leaves DirectoryPath null, so it must be set before GetFullPath, or Path.Combine throws
        /// ArgumentNullException.
        /// </summary>
        internal VariableConfig() : this(0, null, null, 911, 0, 0, 0, null, new List<VariableGroup>())
        {
        }

        /// <summary>
        /// With DirectoryPath "cfg" and FileName "A", this returns "cfg", the platform separator,
        /// then "VARIABLES_CONFIG_A.xml".
        /// </summary>
        public string GetFullPath()
        {
            return System.IO.Path.Combine(DirectoryPath, "VARIABLES_CONFIG_" + FileName + ".xml");
        }

    }
}
