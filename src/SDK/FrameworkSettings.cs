/*
 * Describes one firmware framework: its identity, folder and file names, section addresses, keys,
 * compiler option strings and SDK modules, with each module's interface variables. SaveToFile and
 * LoadFromFile form a pair: the object is XML-serialized through an encrypting stream from
 * CryptoModule, and read back through the matching decryptor. Loading also records the folder the
 * file came from in CurrentFrameworkPath, which is never written to the file.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Security.Cryptography;
using Newtonsoft.Json;
using System.Security.Cryptography.X509Certificates;
namespace SDK
{
    public class FrameworkSettings
    {
        /// <summary>
        /// This is set by LoadFromFile from the loaded file's directory and is left out of the XML.
        /// </summary>
        [XmlIgnore]
        internal string CurrentFrameworkPath;
        public string VersionContainingVariableName { get; set; }
        public string RevisionContainingVariableName { get; set; }
        public string CalDataContainingVariableName { get; set; }
        public string NV1DataContainingVariableName { get; set; }
        public string NV2DataContainingVariableName { get; set; }
        public string VariableConfigFolderName { get; set; }
        public string DefaultFolderName { get; set; }
        public string VersionFolderName { get; set; }
        public string UserTemplateFolderName { get; set; }
        public string ObjectsFolderName { get; set; }
        public string LinkerScriptFileName { get; set; }
        public string VersionSourceFileName { get; set; }        
        public string TargetLinkVariablesFileName { get; set; }
        public string BootloaderFileName { get; set; }
        public string BootloaderVersion { get; set; }
        public string MinRequiredBootloaderVersion { get; set; }
        /// <summary>
        /// CompilerPostBuild puts these section address strings as they are into srec_cat command
        /// lines, so they must be in a form that srec_cat accepts.
        /// </summary>
        public string FirmwareStartOfSection { get; set; }
        public string FirmwareEndOfSection { get; set; }
        public string FirmwareEndOfSectionEef { get; set; }
        public string BootloaderEncryptionKey { get; set; }
        public string FileEncryptionKey { get; set; }
        public string CompilerOptionsString { get; set; }
        public string CompilerDefinesString { get; set; }
        public string CompilerSuppressString { get; set; }

        public string FrameworkUniqueId { get; set; }
        public string FrameworkVersion { get; set; }
        public string FrameworkName { get; set; }
        public string FrameworkDescription { get; set; }

        public string FrameworkProductType { get; set; }
        public string FrameworkFirmwareType { get; set; }
        public string[] FrameworkChangelog { get; set; }
        public int HardwareType { get; set; }

        /// <summary>
        /// This is a public field, so XmlSerializer writes and reads it just like the properties
        /// around it.
        /// </summary>
        public string[] VariableConfigFileNames;

        public SdkModule[] sdkModules { get; set; }
        public SdkModule versionModule { get; set; }

        internal FrameworkSettings()
        {
           
        }

        /// <summary>
        /// For example, product type "A", name "B" and version "1.0" give "A B V1.0".
        /// </summary>
        public override string ToString()
        {
            return FrameworkProductType + " " + FrameworkName + " V" + FrameworkVersion; 
        }

        /// <summary>
        /// Writes the whole object as XML through the crypto implementation's encryptor, so only
        /// LoadFromFile with the same implementation can read it back.
        /// </summary>
        public void SaveToFile(string path)
        {
            var aesCrypto = CryptoModule.CryptFunctions.GetCryptoImplementation();

            // Any existing file is removed first, so a failed write leaves no old content behind.
            if (File.Exists(path))
            {
                File.Delete(path);
            }
                     
            using (FileStream fileStream = new FileStream(path, FileMode.Create))         
            using (CryptoStream cryptoStream = new CryptoStream(fileStream, aesCrypto.CreateEncryptor(), CryptoStreamMode.Write))       
            using (TextWriter textWriter = new StreamWriter(cryptoStream))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(FrameworkSettings));
                serializer.Serialize(textWriter, this);
                // Closing the writer flushes its text into the crypto stream and closes it, which
                // writes the final encrypted block before the file stream closes.
                textWriter.Close();
            }
        }

        /// <summary>
        /// A missing file throws an error that carries the path; any failure after that, such as a
        /// wrong key or malformed XML, becomes FailedToLoadFrameworkFile and the original exception
        /// is dropped.
        /// </summary>
        public static FrameworkSettings LoadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                throw new SdkException
                    (SdkException.ErrorTypes.FileSystemError_FileNotFoundToLoadFramework, path);
            }

            FrameworkSettings ret;
            var aesCrypto = CryptoModule.CryptFunctions.GetCryptoImplementation();
                       
            try
            {
                using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read))
                using (CryptoStream cryptoStream = new CryptoStream(fileStream, aesCrypto.CreateDecryptor(), CryptoStreamMode.Read))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(FrameworkSettings));
                    ret = (FrameworkSettings)serializer.Deserialize(cryptoStream);
                    // CurrentFrameworkPath is not in the XML, so it is filled in here from the
                    // file's location.
                    ret.CurrentFrameworkPath = Path.GetDirectoryName(path);
                }

            }
            catch (Exception)
            {
                throw new SdkException
                    (SdkException.ErrorTypes.FileSystemError_FailedToLoadFrameworkFile);
            }
            return ret;
        }
    }

    /// <summary>
    /// Modules are serialized inside FrameworkSettings through sdkModules and versionModule.
    /// </summary>
    public class SdkModule
    {
        public string Name { get; set; }
        public string NameLong { get; set; }
        public string ModuleFolderName { get; set; }
        public string VariablesFileName { get; set; }        
        public string[] CodeFileNames { get; set; }
        public string ModuleDescription { get; set; }
        public string ModuleExecutionCycleTime { get; set; }

        public ModuleInterfaceVariable[] InputVariables { get; set; }
        public ModuleInterfaceVariable[] OutputVariables { get; set; }

        public SdkModule()
        {
            
        }
    }
    public  class ModuleInterfaceVariable
    {
        public string Signal { get; set; }
        public string CrossConnectionDescription { get; set; }
        public string AdditionalDescription { get; set; }

        /// <summary>
        /// As an internal property, XmlSerializer skips this one, so it is always null right after
        /// a load until other code sets it.
        /// </summary>
        internal SDK.BuildUtilities.TargetLinkDDVariable Variable { get; set; }

        public ModuleInterfaceVariable()
        {

        }
    }
}
