/*
 * Reads a TargetLink data dictionary XML file and turns each object whose Kind attribute is
 * Variable into a TargetLinkDDVariable holding its name, description, type, address, LSB, min, max
 * and unit. The file is parsed again with its xmlns declarations stripped, so plain XPath queries
 * match. Each variable is then read property by property, and each lookup is wrapped so that a
 * missing node only adds lines to a shared log. After the loop, a non-empty log is shown to the
 * user in one message box and the collected list is returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Globalization;
using System.Xml;
using System.Text.RegularExpressions;
using SDK.GUI;

namespace SDK.BuildUtilities
{
    internal class TargetLinkDDFileClass
    {
        /// <summary>
        /// Returns null when the file does not exist. Otherwise it returns one entry per variable
        /// node in document order; a variable missing some properties is still added, with empty or
        /// fallback values in those fields.
        /// </summary>
        internal static List<TargetLinkDDVariable> GetVariables(string FilePath)
        {
            if (!File.Exists(FilePath))
                return null;

            // Read the data dictionary by cleaning up namespace definitions  
            XmlDocument doc = new XmlDocument();
            doc.Load(FilePath);
            XmlDocument docWithoutNamespace = new XmlDocument();
            // Serialises the loaded document, removes every xmlns or xmlns:prefix declaration
            // along with its quoted value, then parses the result again. Without this, elements in
            // a default namespace would not match the unprefixed names used in the XPath queries
            // below.
            docWithoutNamespace.LoadXml(Regex.Replace(doc.OuterXml, @"(xmlns:?[^=]*=[""][^""]*[""])",
                "", RegexOptions.IgnoreCase | RegexOptions.Multiline));
            XmlElement root = docWithoutNamespace.DocumentElement;
            // The // axis matches variable objects at any depth, including nested ones.
            XmlNodeList allvariables = root.SelectNodes("//ddObj[@ Kind='Variable']");
            //Lists for storing warning and error log messages from reading the data dictionary
            StringBuilder log = new StringBuilder();
            List<TargetLinkDDVariable> TargetLinkVariables = new List<TargetLinkDDVariable>();

            // extract the description
            #region Extract Description,Type,Adress,Min,Max,Unit,LSB
            foreach (XmlNode variable in allvariables)
            {
                // Each variable starts empty, so a missing property takes nothing from the one before.
                string desc = "";
                string type = "";
                string adress = "";
                string vunit = "";
                string vlsb = "";
                string vmin = "";
                string vmax = "";
                //Variable name
                string varname = variable.Attributes["Name"].Value;
                // SelectSingleNode returns null when a property is absent, so reading InnerText
                // throws NullReferenceException. Each catch below turns that into a log entry
                // instead of aborting the whole read.
                try
                {
                    desc = variable.SelectSingleNode("ddProperty[@Name='Description']").InnerText;
                }
                catch (NullReferenceException)
                {
                    log.AppendLine("Variable name :" + varname);
                    log.AppendLine("Node 'Description'  doesn't exist");
                }
                try
                {
                    type = variable.SelectSingleNode("ddProperty[@Name='Type']").InnerText;
                    // Maps TargetLink type names to the names stored in the variable. Bool is
                    // stored under the same unsigned byte name as UInt8, and any type text not
                    // listed here is kept unchanged.
                    switch (type)
                    {
                        case "Int8": type = "SBYTE"; break;
                        case "Bool": type = "UBYTE"; break;
                        case "UInt8": type = "UBYTE"; break;
                        case "Int16": type = "SWORD"; break;
                        case "UInt16": type = "UWORD"; break;
                        case "Int32": type = "SLONG"; break;
                        case "UInt32": type = "ULONG"; break;
                        case "Float32": type = "SFLOAT"; break;
                    }
                }
                catch (NullReferenceException)
                {
                    log.AppendLine("Variable name :" + varname);
                    log.AppendLine("Node 'Type'  doesn't exist");
                }
                try
                {
                    // A missing Address leaves the field empty and is not logged.
                    adress = variable.SelectSingleNode("ddProperty[@Name='Address']").InnerText;
                }
                catch (NullReferenceException)
                {
                }


                TargetLinkDDVariable tmpTargetLinkVariable;
                #region Variable Min/Max System

                try //Min
                {
                    vmin = variable.SelectSingleNode("ddProperty[@Name='Min']").InnerText;
                    double temp;
                    // Numeric text is rewritten in its shortest invariant form, so "1.50" becomes
                    // "1.5". Non-numeric text, such as an empty value, becomes "0". A missing Min
                    // node instead leaves vmin empty and is logged.
                    if (double.TryParse(vmin, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out temp))
                    {
                        temp = double.Parse(vmin, CultureInfo.InvariantCulture);
                        vmin = temp.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        vmin = "0";
                    }
                }
                catch (NullReferenceException)
                {
                    log.AppendLine("Variable name :" + varname);
                    log.AppendLine("Node 'Min'  doesn't exist");
                }

                try //Max
                {
                    vmax = variable.SelectSingleNode("ddProperty[@Name='Max']").InnerText;
                    double temp;
                    // Same normalisation as Min: a missing node leaves vmax empty, and unparsable
                    // text becomes "0".
                    if (double.TryParse(vmax, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out temp))
                    {
                        temp = double.Parse(vmax, CultureInfo.InvariantCulture);
                        vmax = temp.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        vmax = "0";
                    }
                }
                catch (NullReferenceException)
                {
                    log.AppendLine("Variable name :" + varname);
                    log.AppendLine("Node 'Max'  doesn't exist");
                }
                #endregion
                #region Variable Unit
                try
                {
                    // A Unit on the variable itself takes priority; the .// path also finds one
                    // nested below it.
                    XmlNode unitsNode = variable.SelectSingleNode(".//ddProperty[@Name='Unit']");
                    if (unitsNode != null)
                    {
                        vunit = unitsNode.InnerText;
                    }
                    else
                    {
                        // the variable hasn't a unit
                        // is there a scaling declared ?
                        XmlNode scalingNode = variable.SelectSingleNode("ddProperty[@Name='Scaling']");
                        if (scalingNode != null)
                        {
                            // scaling is declared - does the scaling have units?
                            XmlNode scalingdef = root.SelectSingleNode("//ddObj[@Name='" + scalingNode.InnerText + "']");
                            if (scalingdef != null)
                            {
                                XmlNode unitsNodeScalingDef = scalingdef.SelectSingleNode(".//ddProperty[@Name='Unit']");
                                if (unitsNodeScalingDef != null)
                                {
                                    vunit = unitsNodeScalingDef.InnerText;
                                }
                                else vunit = "-";
                            }
                            else vunit = "-";
                        }
                        else vunit = "-";
                    }
                }
                catch (NullReferenceException)
                {
                    // Unlike the other properties, a failure here goes to the application log
                    // rather than the message-box log.
                    Logging.WriteToLog(Logging.LoggingMsg.Warning, "Test2");
                    vunit = "-";
                }
                #endregion
                #region Variable Scale, reads from either '' or 'Scale'

                #region Variable scale / LSB
                try
                {

                    // A Scaling of "./LocalScaling" means the LSB is stored beneath the variable
                    // itself; any other value is taken as the Name of a scaling object elsewhere
                    // in the document. A missing Scaling property, a name that matches no object,
                    // or an object without an LSB ends in the catch below and leaves vlsb empty.
                    if (variable.SelectSingleNode("ddProperty[@Name='Scaling']").InnerText.Equals("./LocalScaling"))
                    {
                        vlsb = variable.SelectSingleNode(".//ddProperty[@Name='LSB']").InnerText;

                    }
                    else
                    {
                        // global or local scaling referenced
                        string scaling = variable.SelectSingleNode("ddProperty[@Name='Scaling']").InnerText;
                        XmlNode localScaling = root.SelectSingleNode("//ddObj[@Name='" + scaling + "']");
                        vlsb = localScaling.SelectSingleNode("ddProperty[@Name='LSB']").InnerText;
                    }
                    // A power-of-two LSB is turned into its decimal value, with the exponent taken
                    // from everything after the first two characters. For example, "2^-4" gives
                    // exponent -4 and vlsb "0.0625". Any other LSB text is kept as read.
                    if (vlsb.Contains("^"))
                    {
                        //perform the calculation
                        int exponent = int.Parse(vlsb.Substring(2));
                        vlsb = Math.Pow(2, exponent).ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {

                    }
                }
                catch (NullReferenceException)
                {
                    log.AppendLine("Variable name :" + varname);
                    log.AppendLine("Node 'Scaling'  doesn't exist");
                }
                #endregion


                #endregion
                // extract the info and store it in memory
                tmpTargetLinkVariable = new TargetLinkDDVariable(varname, desc, type, adress, vlsb, vmin, vmax, vunit);
                TargetLinkVariables.Add(tmpTargetLinkVariable);


            }


  
            #endregion
            /////////////// DISPLAY THE LOG IF ANY ERRORS/WARNINGS APPEARED ///////
            #region Logging
            if (log.Length > 0)
            {
                // Shown once, after all variables, so every missing property across the file
                // appears in a single message.
                SdkMessageBox.Show(log.ToString());

            }
            #endregion

            return TargetLinkVariables;
        }
    }
}
