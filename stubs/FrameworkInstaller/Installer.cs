/*
 * Installs the stand-in sample framework (stubs/framework/<name>, vendor content in plain files)
 * into Firmware/<name>/ beside SDK.exe the way the SDK reads an installed framework, with the
 * SDK's own functions: the settings saved by FrameworkSettings.SaveToFile, every other file
 * encrypted into its ".crypt<ext>" name by CryptFunctions, and the customer VARIABLES_CONFIG_*.xml
 * encrypted under their own names.
 * Usage: mono FrameworkInstaller.exe <sampleFrameworkFolder> <firmwareFolder>
 */
using System;
using System.IO;
using System.Xml.Serialization;
using CryptoModule;
using SDK;

namespace FrameworkInstaller
{
    public static class Installer
    {
        private static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: FrameworkInstaller.exe <sampleFrameworkFolder> <firmwareFolder>");
                return 2;
            }
            Console.WriteLine("Installed framework into " + Install(args[0], args[1]));
            return 0;
        }

        /// <summary>
        /// Replaces any earlier installation of the same framework; returns its folder.
        /// </summary>
        public static string Install(string sampleFolder, string firmwareFolder)
        {
            string target = Path.Combine(firmwareFolder, Path.GetFileName(Path.GetFullPath(sampleFolder).TrimEnd('/')));
            if (Directory.Exists(target))
                Directory.Delete(target, true);
            Directory.CreateDirectory(target);

            FrameworkSettings settings;
            using (FileStream file = File.OpenRead(Path.Combine(sampleFolder, "FrameworkSettings.xml")))
            {
                settings = (FrameworkSettings)new XmlSerializer(typeof(FrameworkSettings)).Deserialize(file);
            }
            settings.SaveToFile(Path.Combine(target, "FrameworkSettings.ffsettings"));

            CryptFunctions.DirectoryCopyEncrypt(Path.Combine(sampleFolder, settings.DefaultFolderName), Path.Combine(target, settings.DefaultFolderName), true);
            CryptFunctions.DirectoryCopyEncrypt(Path.Combine(sampleFolder, settings.UserTemplateFolderName), Path.Combine(target, settings.UserTemplateFolderName), true);

            string configs = Path.Combine(target, settings.DefaultFolderName, settings.VariableConfigFolderName);
            foreach (string config in Directory.GetFiles(Path.Combine(sampleFolder, settings.DefaultFolderName, settings.VariableConfigFolderName), "VARIABLES_CONFIG_*.xml"))
            {
                File.Delete(Path.Combine(configs, Path.GetFileNameWithoutExtension(config) + ".cryptxml"));
                CryptFunctions.EncryptXmlFile(config, Path.Combine(configs, Path.GetFileName(config)));
            }
            return target;
        }
    }
}
