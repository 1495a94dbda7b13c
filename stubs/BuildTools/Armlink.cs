/*
 * STAND-IN for Keil MDK 4.70's linker armlink. "armlink --via X.lnp" reads the quoted object files
 * and the "--scatter" file of the argument file, lays the objects' variables out in the scatter
 * file's RAM region and writes the map named after "--list" (one "<name>  0x<address> ..." line per
 * symbol) and the image named after "-o" (the load address of the load region and the symbols).
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace BuildTools
{
    internal static class Armlink
    {
        internal const string ImageHeader = "ARMLINK-STANDIN-IMAGE";

        private static readonly Regex Region = new Regex(@"^\s*(?<name>\w+)\s+(?<base>0x[0-9A-Fa-f]+)\s+(?<size>0x[0-9A-Fa-f]+)");

        internal static int Run(string[] args)
        {
            string[] tokens = Program.ReadViaFile(args);
            string scatter = Program.Option(tokens, "--scatter");
            string mapFile = Program.Option(tokens, "--list");
            string imageFile = Program.Option(tokens, "-o");
            Program.RequireFile(scatter);

            uint loadAddress = 0;
            uint ramAddress = 0;
            uint ramEnd = 0;
            int depth = 0;
            // In this stub, only region names, bases and sizes are read, and section selectors are
            // ignored; armlink places input sections by those selectors.
            foreach (string line in File.ReadAllLines(scatter).Select(x => x.Split(';')[0]))
            {
                Match region = Region.Match(line);
                if (region.Success && depth == 0)
                    loadAddress = Hex(region.Groups["base"].Value);
                if (region.Success && depth == 1 && region.Groups["name"].Value.ToUpperInvariant().Contains("RAM"))
                {
                    ramAddress = Hex(region.Groups["base"].Value);
                    ramEnd = ramAddress + Hex(region.Groups["size"].Value);
                }
                depth += line.Count(c => c == '{') - line.Count(c => c == '}');
            }
            if (ramEnd == 0)
                throw new FormatException("scatter file has no RAM execution region: " + scatter);

            List<string> map = new List<string> { "Image Symbol Table", "", "    Global Symbols", "", "    Symbol Name                              Value     Type        Size  Object" };
            // This stub writes the -o image as a plain text list of the load address and the
            // placed symbols, unlike armlink, which writes an ELF image.
            List<string> image = new List<string> { ImageHeader, "LOAD 0x" + loadAddress.ToString("X8") };
            HashSet<string> defined = new HashSet<string>();
            foreach (string objectFile in tokens.Where(x => x.EndsWith(".o")))
            {
                Program.RequireFile(objectFile);
                string[] lines = File.ReadAllLines(objectFile);
                if (lines.Length == 0 || lines[0] != Armcc.ObjectHeader)
                    throw new InvalidDataException("not an object file: " + objectFile);
                foreach (string[] symbol in lines.Where(x => x.StartsWith("SYMBOL ")).Select(x => x.Split(' ')))
                {
                    if (!defined.Add(symbol[1]))
                    {
                        Console.Error.WriteLine("Error: L6200E: Symbol " + symbol[1] + " multiply defined (by " + Path.GetFileName(objectFile) + ").");
                        return 1;
                    }
                    uint size = uint.Parse(symbol[2]);
                    uint align = Math.Min(size, 4u);
                    ramAddress = (ramAddress + align - 1) / align * align;
                    if (ramAddress + size > ramEnd)
                        throw new InvalidDataException("RAM region overflow at " + symbol[1]);
                    map.Add(string.Format("    {0,-40} 0x{1:X8}   Data  {2,10}  {3}(.data)", symbol[1], ramAddress, size, Path.GetFileName(objectFile)));
                    image.Add("SYMBOL " + symbol[1] + " 0x" + ramAddress.ToString("X8") + " " + size);
                    ramAddress += size;
                }
            }

            File.WriteAllLines(mapFile, map);
            File.WriteAllLines(imageFile, image);
            return 0;
        }

        internal static uint Hex(string value)
        {
            return uint.Parse(value.Substring(2), NumberStyles.HexNumber);
        }
    }
}
