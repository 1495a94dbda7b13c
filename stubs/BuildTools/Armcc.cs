/*
 * STAND-IN for Keil MDK 4.70's compiler armcc. "armcc --via X.__i" reads the argument file that
 * the SDK writes, takes the C source (the last argument) and writes the object named after "-o":
 * a text file that lists each global variable the source defines with its size in bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace BuildTools
{
    internal static class Armcc
    {
        internal const string ObjectHeader = "ARMCC-STANDIN-OBJECT";

        private static readonly Regex Definition = new Regex(
            @"^\s*(?:(?:volatile|const)\s+)*(?<type>[A-Za-z_]\w*)\s+(?<name>[A-Za-z_]\w*)\s*(?:\[(?<count>\d+)\])?\s*(?:=[^;]*)?;");

        internal static int Run(string[] args)
        {
            string[] tokens = Program.ReadViaFile(args);
            string objectFile = Program.Option(tokens, "-o");
            string source = tokens.Last();
            Program.RequireFile(source);

            List<string> lines = new List<string> { ObjectHeader, "SOURCE " + source };
            int depth = 0;
            foreach (string rawLine in File.ReadAllLines(source))
            {
                string line = Regex.Replace(rawLine, @"//.*|/\*.*?\*/", "");
                Match match = Definition.Match(line);
                if (depth == 0 && match.Success && !Regex.IsMatch(line, @"^\s*(extern|static|typedef|return|#)"))
                {
                    int count = match.Groups["count"].Success ? int.Parse(match.Groups["count"].Value) : 1;
                    lines.Add("SYMBOL " + match.Groups["name"].Value + " " + SizeOf(match.Groups["type"].Value) * count);
                }
                depth += line.Count(c => c == '{') - line.Count(c => c == '}');
            }
            if (depth != 0)
            {
                Console.Error.WriteLine(source + ": error: unbalanced braces");
                return 1;
            }

            File.WriteAllLines(objectFile, lines);
            return 0;
        }

        private static int SizeOf(string type)
        {
            string name = type.ToLowerInvariant();
            if (name.Contains("8") || name == "char" || name == "bool")
                return 1;
            if (name.Contains("16") || name == "short")
                return 2;
            if (name.Contains("64") || name == "double")
                return 8;
            return 4;
        }
    }
}
