/*
 * STAND-IN for the release build's outside Windows programs. The same program is copied to each
 * tool's name and place (see BuildTools.csproj) and acts as the tool it is started as. Every tool
 * writes a message on stderr and ends with a non-zero exit code when an input is missing.
 */
using System;
using System.IO;
using System.Reflection;

namespace BuildTools
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            string tool = Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location).ToLowerInvariant();
            try
            {
                switch (tool)
                {
                    case "armcc": return Armcc.Run(args);
                    case "armlink": return Armlink.Run(args);
                    case "fromelf": return Fromelf.Run(args);
                    case "srec_cat": return SrecCat.Run(args);
                    case "append_crc32": return AppendCrc32.Run(args);
                    case "dfufilemgr": return DfuFileMgr.Run(args);
                    default:
                        Console.Error.WriteLine("Unknown stand-in tool name: " + tool);
                        return 2;
                }
            }
            catch (Exception ex) when (ex is IOException || ex is FormatException || ex is InvalidDataException || ex is UnauthorizedAccessException)
            {
                Console.Error.WriteLine(tool + ": " + ex.Message);
                return 1;
            }
        }

        /// <summary>
        /// Reads a --via argument file into its whitespace-separated tokens; quoted tokens keep their
        /// spaces and lose their quotes.
        /// </summary>
        internal static string[] ReadViaFile(string[] args)
        {
            int via = Array.IndexOf(args, "--via");
            if (via < 0 || via + 1 >= args.Length)
                throw new FileNotFoundException("no --via argument file given");
            string text = File.ReadAllText(args[via + 1]);
            System.Collections.Generic.List<string> tokens = new System.Collections.Generic.List<string>();
            foreach (System.Text.RegularExpressions.Match match in System.Text.RegularExpressions.Regex.Matches(text, "\"([^\"]*)\"|(\\S+)"))
            {
                tokens.Add(match.Groups[1].Success ? match.Groups[1].Value : match.Groups[2].Value);
            }
            return tokens.ToArray();
        }

        /// <summary>
        /// The value after an option, such as the file after "-o".
        /// </summary>
        internal static string Option(string[] tokens, string name)
        {
            int index = Array.IndexOf(tokens, name);
            if (index < 0 || index + 1 >= tokens.Length)
                throw new FormatException("missing option " + name);
            return tokens[index + 1];
        }

        internal static void RequireFile(string path)
        {
            if (!File.Exists(path))
                throw new FileNotFoundException("input file not found: " + path);
        }
    }
}
