using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using CryptoModule;

namespace SDK.BuildUtilities
{

    /// <summary>
    /// Writes the encrypted variable description XML for a release.
    /// </summary>
    internal class SoftwareDescriptionFileClass
    {

        internal static void CreateSoftwareDescriptionFile(string BuildFolderPath,
            List<TargetLinkDDVariable> AllUpdatedFirmwareVariables,   //List of variables which will be written into SoftwareDescription
            string SoftwareReleaseVersion,      //<PROD_M_BSW_Ver_Release>
            int HardwareType,           //<PROD_M_BSW_HwType>
            string releaseNamePrefix, string SaveFolderPath)
        {

            //Create tempFile in output folder
            string tempFile = Path.Combine(BuildFolderPath, Path.GetRandomFileName());

            try
            {
                //Create XmlDocument for SoftwareVariableDescriptionFile
                XmlDocument doc = new XmlDocument();

                // root node.
                XmlNode rootNode = doc.AppendChild(doc.CreateElement("Variables"));

                //Append all the firmware Variables data as subnodes to the tree
                foreach (var curElement in AllUpdatedFirmwareVariables)
                {
                    XmlNode varSubNode = null;
                    //extract module name from variable name
                    string tmpModuleName = "";
                    //search for first "_" in Name
                    int found = curElement.Name.IndexOf("_");
                    // Same rule as the config file: text before the first "_" at position > 0 is
                    // the module group, otherwise the variable goes to UNSORTED.
                    if (found > 0)
                        tmpModuleName = curElement.Name.Substring(0, found);

                    //########search if node for tmpModuleName already exist#######
                    bool NodeAlreadyExist = false;
                    if (tmpModuleName.Length > 0)
                    {
                        // Keeps scanning after a match, so a second node with the same name would
                        // also get an entry.
                        foreach (XmlNode node in rootNode)
                        {
                            if (node.Name.Equals(tmpModuleName))
                            {
                                NodeAlreadyExist = true;
                                // Variables in named module groups are written as CHARACTERISTIC
                                // entries.
                                varSubNode = node.AppendChild(doc.CreateElement("CHARACTERISTIC"));
                            }
                        }
                        if (NodeAlreadyExist == false)
                        {
                            //######Append new Group node within root node######
                            XmlNode GroupNode = rootNode.AppendChild(doc.CreateElement(tmpModuleName));
                            //####Append new Variable subnode at variable GroupNode###
                            varSubNode = GroupNode.AppendChild(doc.CreateElement("CHARACTERISTIC"));
                        }
                    }
                    else
                    {
                        //search if node for UNSORTED already exist
                        foreach (XmlNode node in rootNode)
                        {
                            if (node.Name.Equals("UNSORTED"))
                            {
                                NodeAlreadyExist = true;
                                // UNSORTED variables are written as MEASUREMENT entries.
                                varSubNode = node.AppendChild(doc.CreateElement("MEASUREMENT"));
                            }
                        }

                        //Node for UNSORTED does not already exist
                        if (NodeAlreadyExist == false)
                        {
                            //######Append new Group node within root node######
                            XmlNode UNSORTEDGroupNode = rootNode.AppendChild(doc.CreateElement("UNSORTED"));
                            //####Append new Variable subnode at variable GroupNode###
                            varSubNode = UNSORTEDGroupNode.AppendChild(doc.CreateElement("MEASUREMENT"));
                        }
                    }


                    // Fixed child order for each entry; a null property value gives an empty
                    // element.
                    XmlNode Name = varSubNode.AppendChild(doc.CreateElement("NAME"));
                    XmlNode LongIdentifier = varSubNode.AppendChild(doc.CreateElement("LONGIDENTIFIER"));
                    XmlNode DataType = varSubNode.AppendChild(doc.CreateElement("DATATYPE"));
                    XmlNode Address = varSubNode.AppendChild(doc.CreateElement("ADDRESS"));
                    XmlNode Scaling = varSubNode.AppendChild(doc.CreateElement("SCALING"));
                    XmlNode LowerLimit = varSubNode.AppendChild(doc.CreateElement("LOWERLIMIT"));
                    XmlNode UpperLimit = varSubNode.AppendChild(doc.CreateElement("UPPERLIMIT"));
                    XmlNode Unit = varSubNode.AppendChild(doc.CreateElement("UNIT"));

                    Name.InnerText = curElement.Name;
                    LongIdentifier.InnerText = curElement.LongIdentifier;
                    DataType.InnerText = curElement.Datatype;
                    // Filled by UpdateAddresses, which must run first or the addresses given to
                    // the constructor are written out.
                    Address.InnerText = curElement.Address;
                    Scaling.InnerText = curElement.Scaling;
                    LowerLimit.InnerText = curElement.LowerLimit;
                    UpperLimit.InnerText = curElement.UpperLimit;
                    Unit.InnerText = curElement.Unit;
                }

                //set variable attributes
                //Create unique attribute for updatemodule version 
                // Create attribute (both constructors are fine)
                XmlAttribute attr = doc.CreateAttribute("version");
                attr.Value = SoftwareReleaseVersion;
                // Add attribute to an existing node
                rootNode.Attributes.Append(attr);

                //Create attribute for the hardware type
                attr = doc.CreateAttribute("ConnectToHardwareType");
                attr.Value = HardwareType.ToString();
                // Add attribute to an existing node
                rootNode.Attributes.Append(attr);

                //Create attribute for the creation date
                attr = doc.CreateAttribute("creationDate");
                // Local time, so the same inputs produce a different file on each run.
                attr.Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // Add attribute to an existing node
                rootNode.Attributes.Append(attr);

                //Create attribute for the creation tool
                attr = doc.CreateAttribute("creationTool");
                attr.Value = Assembly.GetExecutingAssembly().GetName().Name + " V" + Assembly.GetExecutingAssembly().GetName().Version;
                // Add attribute to an existing node
                rootNode.Attributes.Append(attr);

                // save the document.
                doc.Save(tempFile);


                // The output is named "<prefix><version>.xml"; an existing file of that name is
                // replaced or not as CryptFunctions decides.
                CryptFunctions.EncryptXmlFile(tempFile, Path.Combine(SaveFolderPath,
                        releaseNamePrefix + SoftwareReleaseVersion + ".xml"));

                // Delete temporary file
                File.Delete(tempFile);

            }
            catch (Exception ex)
            {
                // Delete temporary file
                if (File.Exists(tempFile))
                    File.Delete(tempFile);

                //rethrow exception
                throw ex;
            }
        }

        /// <summary>
        /// Extracting from mapfile the current addresses of all firmware variables we have in the list
        /// </summary>
        /// <param name="AllVariables"></param>
        /// <param name="MapFileVariables"></param>
        internal static void UpdateAddresses(ref List<TargetLinkDDVariable> AllVariables, List<MapFileVariable> MapFileVariables)
        {

            List<string> tmpVariablesNotFound = new List<string>();
            foreach (TargetLinkDDVariable variable in AllVariables)
            {
                // The first map entry with a matching name wins.
                MapFileVariable mapFileVariable = MapFileVariables.Find(item => item.Name == variable.Name);
                if (mapFileVariable != null)
                    variable.Address = mapFileVariable.Address;
                else
                {
                    tmpVariablesNotFound.Add(variable.Name);
                }
            }


            if (tmpVariablesNotFound.Count > 0)
            {
                string tmpMsg = "These variables/addresses were not found:";
                foreach (string variableName in tmpVariablesNotFound)
                {
                    tmpMsg += "\n";
                    tmpMsg += variableName;
                }
                // Addresses found before the failure are already written into the variables in the
                // list.
                throw new SdkException(SdkException.ErrorTypes.PostBuildError_VariablesNotFoundInCode, tmpMsg);
            }
        }
    }
}
