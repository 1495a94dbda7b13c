using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Linq;

namespace SDK.BuildUtilities
{
    /// <summary>
    /// One name/address pair from the linker map, both kept as text.
    /// </summary>
    internal class MapFileVariable
    {
        public string Name { get; set; }
        public string Address { get; set; }
    }

    internal class MapFileClass
    {
        //Extracts all variables and addresses in a list <see cref="String"/>,<see cref="String"/> from a Mapfile
        internal static List<MapFileVariable> GetAllVariablesFromMapFile(string MapFilePath)
        {
            if (!File.Exists(MapFilePath))
                return null;

            List<MapFileVariable> tmpListOfMapFileVariables = new List<MapFileVariable>();

            using (StreamReader streamReader = new StreamReader(MapFilePath))
            {
                string line;
                while ((line = streamReader.ReadLine()) != null)
                {
                    //contains a regex search with the given hex addresse (leave this if there are technicaly no 0xOOOOOOOO addresses
                    Match tmpMatchedLine = Regex.Match(line, @".*0x[A-Za-z0-9]{8}");

                    if (tmpMatchedLine.Success)
                    {
                        string matchedValue = tmpMatchedLine.Groups[0].Value;
                        MapFileVariable SeperatedValues = GetVariable(matchedValue);
                        // Entries may have a null Name, and duplicate names can occur; later
                        // lookups use the first one.
                        tmpListOfMapFileVariables.Add(SeperatedValues);
                    }
                }
            }            
            return tmpListOfMapFileVariables;
        }

        //creates a new variable out of a mapfile entry that basically looks like Name0x12345678
        internal static MapFileVariable GetVariable(string _line)
        {
            // All whitespace is removed, so "foo   0x20000010" becomes "foo0x20000010".
            string line = Regex.Replace(_line, @"\t|\n|\r", "");
            line = line.Replace(" ", "");
            Match nameMatch = Regex.Match(line, @"\w+0x");
            Match addressMatch = Regex.Match(line, @"0x[A-Za-z0-9]{8}");

            MapFileVariable variable = new MapFileVariable();

            if (nameMatch.Success)  //put the name in a new variable--> mapfile obj
            {
                string matchedName = nameMatch.Groups[0].Value;
                // Drops the trailing "0x" from the match, for example "foo0x" gives "foo".
                variable.Name = matchedName.Substring(0, matchedName.Length - 2);
            }

            //contains a regex search with the given hex addresse (leave this if there are technicaly no 0xOOOOOOOO addresses
            if (addressMatch.Success)
            {
                // The address keeps its "0x" prefix and original letter case.
                variable.Address = addressMatch.Groups[0].Value;
                return variable;
            }
            else
            {
                return variable;
            }
        }
    }
}
