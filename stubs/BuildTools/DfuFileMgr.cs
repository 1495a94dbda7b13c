/*
 * STAND-IN for ST's DfuFileMgr.exe (with STDFUFiles.dll). In the folder it is started in it reads
 * config.xml, takes the version from the VERSION_CONTAIN_VARIABLE line of VERSION_CONTAIN_C_FILE and
 * writes "<DFUFileNamePrefix><version>.dfu": a text header with the target and the Intel hex image
 * named in "path".
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace BuildTools
{
    internal static class DfuFileMgr
    {
        internal static int Run(string[] args)
        {
            Program.RequireFile("config.xml");
            XmlDocument config = new XmlDocument();
            config.Load("config.xml");
            Func<string, string> value = name => config.SelectSingleNode("//" + name).InnerText;

            string versionFile = value("VERSION_CONTAIN_C_FILE");
            string hexFile = value("path");
            Program.RequireFile(versionFile);
            Program.RequireFile(hexFile);

            string versionLine = File.ReadAllLines(versionFile).FirstOrDefault(x => x.Contains(value("VERSION_CONTAIN_VARIABLE")) && x.Contains("="));
            if (versionLine == null)
                throw new InvalidDataException("version variable not found in " + versionFile);
            string version = versionLine.Substring(versionLine.IndexOf('=') + 1).Split(';')[0].Trim();

            string header = "DFU-STANDIN\nVendor: " + value("vendorID") + " Product: " + value("productID") + "\nTarget " + value("targetID") + ": " + value("targetName") + "\n\n";
            File.WriteAllText(value("DFUFileNamePrefix") + version + ".dfu", header + File.ReadAllText(hexFile), Encoding.ASCII);
            return 0;
        }
    }
}
