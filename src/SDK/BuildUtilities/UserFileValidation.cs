/*
 * Screens user C sources before a build. CheckUserFile fails missing files and runs three check
 * levels in order on .h and .c files. It stops at the first failing level and returns that level's
 * message through the out parameter. Files with other extensions pass unchecked with a null
 * message. Only the second level does real work: it rejects any uncommented extern declaration
 * that does not have the form extern SDK_Modul_Interfaces <allowed type> <name>.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Linq;

namespace SDK.BuildUtilities
{
    internal static class UserFileValidation
    {
        internal static bool CheckUserFile(string filepath, out string ValidationErrorMsg)
        {
            // A missing file fails before the extension test, so a missing .txt file fails too.
            if (!File.Exists(filepath))
            {
                ValidationErrorMsg = "File not found: " + Path.GetFileName(filepath);
                return false;
            }

            Logging.WriteToLog(Logging.LoggingMsg.Standard, "Checking user file: " + filepath);

            string[] AllowedExtensions = { @".h", @".c" };

            // The extension match is case-sensitive: main.c is checked, but main.C passes
            // unchecked.
            if (AllowedExtensions.Contains(Path.GetExtension(filepath)))
            {
                string filename = Path.GetFileName(filepath);
                Logging.WriteToLog(Logging.LoggingMsg.Standard, "Start of file" + filename);
                string ValidationErrorMsgCheckL1 = "";
                if (!CheckLevel1(filepath, out ValidationErrorMsgCheckL1))
                {
                    Logging.WriteToLog(Logging.LoggingMsg.Standard, "UserFileValidation: CheckLevel1() failed");
                    ValidationErrorMsg = ValidationErrorMsgCheckL1;
                    return false;
                }

                string ValidationErrorMsgCheckL2 = "";
                if (!CheckLevel2(filepath, out ValidationErrorMsgCheckL2))
                {
                    Logging.WriteToLog(Logging.LoggingMsg.Standard, "UserFileValidation: CheckLevel2() failed");
                    ValidationErrorMsg = ValidationErrorMsgCheckL2;
                    return false;
                }

                string ValidationErrorMsgCheckL3 = "";  //dummy right now we do nothing here
                if (!CheckLevel3(filepath, out ValidationErrorMsgCheckL3))
                {
                    Logging.WriteToLog(Logging.LoggingMsg.Standard, "UserFileValidation: CheckLevel3() failed");
                    ValidationErrorMsg = ValidationErrorMsgCheckL3;
                    return false;
                }

                Logging.WriteToLog(Logging.LoggingMsg.Standard, "UserFileValidation: " + filename + " successfull.");
                ValidationErrorMsg = null;
                return true;
            }

            //if we came here we do not want to check this file
            ValidationErrorMsg = null;
            return true;
        }
        /// <summary>
        /// Always passes; it only logs that it was skipped.
        /// </summary>
        private static bool CheckLevel1(string filepath, out string ValidationErrorMsg)
        {
            Logging.WriteToLog(Logging.LoggingMsg.Standard, "UserFileValidation: CheckLevel1() skipped.");
            ValidationErrorMsg = null;
            return true;
        }

        //this function cheks for extern declarations if they use the SDK standard i.e.:
        //"extern" <SDK InterfaceType> <SDK datatype> varname 
        private static bool CheckLevel2(string filepath, out string ValidationErrorMsg)
        {
            //searches for "extern" "SDK_InterfaceType" "SDKDataType" "varname"
            string regextemplateExposed = @"extern (?<InterfaceType>\w+) (?<DataType>\w+|\d+) (?<VariableName>\w+|\d+|_+)";
            // Because of the trailing space, a line with extern followed by a tab is not treated
            // as a declaration.
            string templateStringExtern = "extern ";       //for extern declarations
            string expectedInterfaceType = "SDK_Modul_Interfaces";
            // Compared case-sensitively; RegexOptions.IgnoreCase only loosens the regex, so uint8
            // or sdk_modul_interfaces still fail.
            string[] AllowedSdkDatatypes = { "Bool", "Float32","Float64",
                                               "Int16", "Int32", "Int8", 
                                               "UInt16","UInt32","UInt8"
            };
            int lineNumber = 1;
            Regex newRegex;
            Match matchedRegex; //match object for regex
            string[] filelines = File.ReadAllLines(filepath);
            bool Iscommented = false;

            foreach (var line in filelines)
            {
                string commentcheck = line;
                if ((commentcheck.Contains("//")) || (commentcheck.Contains("/*")))
                {
                    string[] comment = { "//", "/*" };

                    commentcheck = line.Split(comment, StringSplitOptions.None)[0];
                }
                if ((commentcheck.Contains(templateStringExtern)) && (Iscommented == false))
                {
                    try
                    {
                        newRegex = new Regex(regextemplateExposed, RegexOptions.IgnoreCase);
                        // Runs on the text before any comment, as the check before it does.
                        matchedRegex = newRegex.Match(commentcheck);

                        // Needs three words separated by single spaces after extern. "extern
                        // SDK_Modul_Interfaces Float32 speed;" passes; "extern int x;" has too few
                        // words and goes to the failure branch.
                        if (matchedRegex.Success)
                        {
                            //lets check Interface type and Datatype
                            if ((matchedRegex.Groups["InterfaceType"].Value != expectedInterfaceType)
                                  || (AllowedSdkDatatypes.Contains(matchedRegex.Groups["DataType"].Value) == false)
                               )
                            {
                                Logging.WriteToLog(Logging.LoggingMsg.Error, "UserFileValidation: Found " +
                                    matchedRegex.Value + " at line " + lineNumber + ".");
                                ValidationErrorMsg = "Extern declaration found " + matchedRegex.Value +
                                    " at line " + lineNumber + "in file " + Path.GetFileName(filepath) + " .";
                                return false;
                            }
                        }
                        else
                        {
                            // An extern line not in the three-word form fails, just as a wrong
                            // type does.
                            Logging.WriteToLog(Logging.LoggingMsg.Error, "UserFileValidation: Found " +
                                    matchedRegex.Value + " at line " + lineNumber + ".");
                            ValidationErrorMsg = "Extern declaration found " + matchedRegex.Value +
                                   " at line " + lineNumber + "in file " + Path.GetFileName(filepath) + " .";
                            return false;
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception becomes a failure that carries its text, instead of being
                        // propagated.
                        Logging.WriteToLog(Logging.LoggingMsg.Exeption, "UserFileValidation: catched exception in file: " + filepath + " Message:" + ex.ToString());
                        ValidationErrorMsg = "Exception for file " + Path.GetFileName(filepath) +
                            " occured. \n Exception: " + ex.ToString();
                        return false;
                    }
                }

                if (line.Contains("/*"))
                {
                    Iscommented = true;
                }
                if (line.Contains("*/"))
                {
                    Iscommented = false;
                }

                // A 1-based count of every line read, including blank and comment lines, used in
                // the messages.
                lineNumber = lineNumber + 1;
            }
            // no violation found
            Logging.WriteToLog(Logging.LoggingMsg.Standard, "UserFileValidation: CheckLevel2() successfull.");
            ValidationErrorMsg = null;
            return true;
        }

        /// <summary>
        /// Always passes.
        /// </summary>
        private static bool CheckLevel3(string filepath, out string ValidationErrorMsg)
        {
            Logging.WriteToLog(Logging.LoggingMsg.Standard, "UserFileValidation: CheckLevel3() successfull.");
            ValidationErrorMsg = null;
            return true;
        }
    }
}
