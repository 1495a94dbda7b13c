/*
 * Turns firmware builds into encrypted update files by two routes. GenerateEefFile copies an
 * external DFU tool and its library into the build folder and writes config.xml there. It then
 * runs the tool to completion and hands every .dfu file it finds to CryptFunctions.EncryptXmlFile,
 * producing one .eef file each. GenerateEefxFile reads a raw binary, stamps a CRC32 into its
 * reserved last four bytes and encrypts it with Speck128 under the bootloader key. It then wraps
 * the result with version and hardware metadata in an UpdateFile saved under a second key. Both
 * methods log any exception and return false instead of throwing.
 */
using CryptoModule;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace SDK.BuildUtilities
{
    internal class BootloaderFileClass
    {
        /// <summary>
        /// Resolved once, from the running assembly's folder; the tool and its library are expected
        /// in an Externals subfolder beside it.
        /// </summary>
        private static string AssemblyPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        private static string DfuManagerFilePath = Path.Combine(AssemblyPath, @"Externals", @"DfuFileMgr.exe");
        private static string DfuDllFilePath = Path.Combine(AssemblyPath, @"Externals", @"STDFUFiles.dll");


        internal static bool GenerateEefFile(string BuildFolderPath, string dfuTargetName, string firmwareHexFile, 
            string releaseNamePrefix, string versionContainingFile, string versionContainingVariableName,
            string SaveFolderPath)
        {
            try
            {
                // Both copies overwrite earlier copies in the build folder, because the tool is
                // started from there and not from Externals.
                File.Copy(DfuManagerFilePath, Path.Combine(BuildFolderPath, Path.GetFileName(DfuManagerFilePath)), true);
                File.Copy(DfuDllFilePath, Path.Combine(BuildFolderPath, Path.GetFileName(DfuDllFilePath)), true);

                // Written before the process starts, so config.xml already sits in the tool's
                // working directory.
                CreateConfigXmlForDfuFileMgr(BuildFolderPath, dfuTargetName, firmwareHexFile, releaseNamePrefix,
                    versionContainingFile, versionContainingVariableName);

                ProcessStartInfo dfuFileMgrProcessStartInfo = new ProcessStartInfo
                {
                    WorkingDirectory = BuildFolderPath,
                    FileName = Path.Combine(BuildFolderPath, Path.GetFileName(DfuManagerFilePath)),
                };
                Process dfuFileMgrProcess = Process.Start(dfuFileMgrProcessStartInfo);
                // Blocks with no timeout until the tool exits; the exit code is not read, so
                // success is judged only by the .dfu files found next.
                dfuFileMgrProcess.WaitForExit();
                dfuFileMgrProcess.Dispose();

                // Any .dfu file in the build folder's top level counts, whether or not this run
                // produced it; subfolders are not searched.
                string[] dfuFilePaths = Directory.GetFiles(BuildFolderPath, "*.dfu", SearchOption.TopDirectoryOnly);

                if (dfuFilePaths.Length == 0)
                {
                    Logging.WriteToLog(Logging.LoggingMsg.Error, "Could not find DFU to encrypt");
                    return false;
                }

                foreach (var dfuFilePath in dfuFilePaths)
                {
                    // Keeps the DFU base name, e.g. build/App_3.dfu becomes
                    // SaveFolderPath/App_3.eef.
                    var eef_FilePath = Path.Combine(SaveFolderPath, Path.GetFileNameWithoutExtension(dfuFilePath) + ".eef");
                    CryptFunctions.EncryptXmlFile(dfuFilePath, eef_FilePath);

                    //Just for safety
                    if (!File.Exists(eef_FilePath))
                        return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                // A missing tool file or a tool that cannot start also ends here as a logged
                // false.
                Logging.WriteToLog(Logging.LoggingMsg.Exeption, ex.ToString());
                return false;
            }
        }


        /// <summary>
        /// The CRC is written before encryption, so the bootloader cipher covers it, and the whole
        /// result is then hashed and AES-encrypted by UpdateFile.SaveToFile. Both keys are hex
        /// strings, and the update key must decode to 32 bytes (64 hex digits).
        /// </summary>
        internal static bool GenerateEefxFile(string SaveFolderPath, string FirmwareBinFilePath, 
            string BootloaderEncryptionKey, string UpdateFileEncryptionKey,
            string SoftwareReleaseVersion, int targetHwType, string minReqBLVersion, string releaseNamePrefix)
        {
            try
            {                
                byte[] filebytes = GetBinaryFromTargetFile(FirmwareBinFilePath);

                // The length must be whole 16-byte blocks: 1024 bytes passes, while 1000 fails
                // because 1000 % 16 = 8.
                if (filebytes.Length % 16 != 0)
                {
                    throw new InvalidDataException("file size must be multiple of 16 bytes (encryption block size!)");
                }

                //now we need to put the checksum at the end
                UInt32 lastbytes = BitConverter.ToUInt32(filebytes, filebytes.Length - 4);
                // All four last bytes must be 0xFF; any other value means the image reaches into
                // the slot the CRC will fill.
                if (lastbytes != 0xFFFFFFFF)
                {
                    throw new InvalidDataException(
                        "last 4 bytes of image contain data but this area is reserved for bootloader crc");
                }

                //calculate and write crc32 of binary file at target firmware binary
                UInt32 calculatedCrc = CRC32.CalculateCRC32(filebytes, filebytes.Length - 4, 
                    0xFFFFFFFF);
                // The CRC of the first Length - 4 bytes replaces those four 0xFF bytes, written in
                // BitConverter's platform byte order (little-endian on x86 and x64).
                Array.Copy(BitConverter.GetBytes(calculatedCrc), 0, filebytes, filebytes.Length - 4, 4);

                byte[] bootloaderKey = StringToByteArray(BootloaderEncryptionKey);


                byte[] encryptedData = new byte[filebytes.Length];

                //encrypt first level
                Speck128.EncryptData(filebytes, encryptedData, bootloaderKey);


                //now pack it in response
                UpdateFile updateFile = new UpdateFile
                {
                    PROD_M_BSW_Ver_Release = Convert.ToUInt32(SoftwareReleaseVersion),
                    PROD_M_BSW_Ver_Revision = Convert.ToUInt32(SoftwareReleaseVersion),
                    Min_Req_Bootloader_Version = Convert.ToUInt32(minReqBLVersion),
                    HW_TYPE = Convert.ToUInt16(targetHwType),
                    binary = encryptedData
                };

                //now firmware file will be saved
                string fullBinFilePath = Path.Combine(SaveFolderPath, releaseNamePrefix + SoftwareReleaseVersion + ".eefx");

                byte[] key = StringToByteArray(UpdateFileEncryptionKey);
                updateFile.SaveToFile(fullBinFilePath, key);
            }
            catch (Exception ex)
            {
                // Reached also for odd-length or non-hex keys, non-numeric version strings, or a
                // hardware type above 65535 (Convert.ToUInt16 overflow).
                Logging.WriteToLog(Logging.LoggingMsg.Exeption, ex.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the whole file with one Read call into an array sized to its length; a missing
        /// file throws, which the caller's catch logs.
        /// </summary>
        private static byte[] GetBinaryFromTargetFile(string FirmwareBinFilePath)
        {
            if (!File.Exists(FirmwareBinFilePath))
            {
                throw new FileNotFoundException("binary file not found", FirmwareBinFilePath);
            }

            //read the file into byte field
            byte[] filebytes;
            using (FileStream fileStream = new FileStream(FirmwareBinFilePath, FileMode.Open))
            {
                filebytes = new byte[fileStream.Length];
                fileStream.Read(filebytes, 0, (int)fileStream.Length);
            }

            return filebytes;
        }

        /// <summary>
        /// Decodes each pair of hex digits into one byte in order, so "0A1F" gives {0x0A, 0x1F}.
        /// Odd length throws ArgumentException, and a pair that is not hex makes Convert.ToByte
        /// throw FormatException.
        /// </summary>
        private static byte[] StringToByteArray(string hex)
        {
            if (hex.Length % 2 != 0) throw new ArgumentException("String length incompatible! Must be multiple of 2!");

            //LINQ!
            return Enumerable.Range(0, hex.Length)
                     .Where(x => x % 2 == 0)
                     .Select(x => Convert.ToByte(hex.Substring(x, 2), 16)).ToArray();
        }

        /// <summary>
        /// Builds a flat fileStructure element with eight empty children and fills each one by
        /// XPath lookup; the vendor, product and target IDs are fixed. For the hex and version
        /// files only the file names are stored, not their directories. Any existing config.xml is
        /// overwritten.
        /// </summary>
        private static void CreateConfigXmlForDfuFileMgr(string BuildFolderPath, string dfuTargetName, string firmwareHexFile, 
            string releaseNamePrefix, string versionContainigFile, string versionContainigVariableName)
        {
            XmlDocument doc = new XmlDocument();
            XmlNode rootNode = doc.AppendChild(doc.CreateElement("fileStructure"));
            rootNode.AppendChild(doc.CreateElement("vendorID"));
            rootNode.AppendChild(doc.CreateElement("productID"));
            rootNode.AppendChild(doc.CreateElement("targetID"));
            rootNode.AppendChild(doc.CreateElement("targetName"));
            rootNode.AppendChild(doc.CreateElement("path"));
            rootNode.AppendChild(doc.CreateElement("DFUFileNamePrefix"));
            rootNode.AppendChild(doc.CreateElement("VERSION_CONTAIN_C_FILE"));
            rootNode.AppendChild(doc.CreateElement("VERSION_CONTAIN_VARIABLE"));

            doc.SelectSingleNode("//vendorID").InnerText = "1";
            doc.SelectSingleNode("//productID").InnerText = "2";
            doc.SelectSingleNode("//targetID").InnerText = "4";
            doc.SelectSingleNode("//targetName").InnerText = dfuTargetName;
            doc.SelectSingleNode("//path").InnerText = Path.GetFileName(firmwareHexFile);
            doc.SelectSingleNode("//DFUFileNamePrefix").InnerText = releaseNamePrefix;
            doc.SelectSingleNode("//VERSION_CONTAIN_C_FILE").InnerText = Path.GetFileName(versionContainigFile);
            doc.SelectSingleNode("//VERSION_CONTAIN_VARIABLE").InnerText = versionContainigVariableName;

            doc.Save(Path.Combine(BuildFolderPath, @"config.xml"));
        }
    }
}
